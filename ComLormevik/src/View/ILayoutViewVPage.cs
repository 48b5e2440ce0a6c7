using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.IVPage']"
    [Register ("com/lormevik/view/ILayoutView$IVPage", "", "Com.Lormevik.View.ILayoutViewVPageInvoker")]
    public interface ILayoutViewVPage : IJavaObject, IDisposable, IJavaPeerable
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.IVPage']/method[@name='CreateInvertMatrix' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
        [Register ("CreateInvertMatrix", "(FF)Lcom/lormevik/pdf/Matrix;", "GetCreateInvertMatrix_FFHandler:Com.Lormevik.View.ILayoutViewVPageInvoker, SelmeRia-Xamarin")]
        global::Com.Lormevik.Pdf.Matrix CreateInvertMatrix (float p0, float p1);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.IVPage']/method[@name='GetVX' and count(parameter)=1 and parameter[1][@type='float']]"
        [Register ("GetVX", "(F)I", "GetGetVX_FHandler:Com.Lormevik.View.ILayoutViewVPageInvoker, SelmeRia-Xamarin")]
        int GetVX (float p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.IVPage']/method[@name='GetVY' and count(parameter)=1 and parameter[1][@type='float']]"
        [Register ("GetVY", "(F)I", "GetGetVY_FHandler:Com.Lormevik.View.ILayoutViewVPageInvoker, SelmeRia-Xamarin")]
        int GetVY (float p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.IVPage']/method[@name='ToDIBX' and count(parameter)=1 and parameter[1][@type='float']]"
        [Register ("ToDIBX", "(F)F", "GetToDIBX_FHandler:Com.Lormevik.View.ILayoutViewVPageInvoker, SelmeRia-Xamarin")]
        float ToDIBX (float p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.IVPage']/method[@name='ToDIBY' and count(parameter)=1 and parameter[1][@type='float']]"
        [Register ("ToDIBY", "(F)F", "GetToDIBY_FHandler:Com.Lormevik.View.ILayoutViewVPageInvoker, SelmeRia-Xamarin")]
        float ToDIBY (float p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.IVPage']/method[@name='ToPDFSize' and count(parameter)=1 and parameter[1][@type='float']]"
        [Register ("ToPDFSize", "(F)F", "GetToPDFSize_FHandler:Com.Lormevik.View.ILayoutViewVPageInvoker, SelmeRia-Xamarin")]
        float ToPDFSize (float p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.IVPage']/method[@name='ToPDFX' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
        [Register ("ToPDFX", "(FF)F", "GetToPDFX_FFHandler:Com.Lormevik.View.ILayoutViewVPageInvoker, SelmeRia-Xamarin")]
        float ToPDFX (float p0, float p1);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.IVPage']/method[@name='ToPDFY' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
        [Register ("ToPDFY", "(FF)F", "GetToPDFY_FFHandler:Com.Lormevik.View.ILayoutViewVPageInvoker, SelmeRia-Xamarin")]
        float ToPDFY (float p0, float p1);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.IVPage']/method[@name='GetPageNo' and count(parameter)=0]"
        int PageNo {
            [Register ("GetPageNo", "()I", "GetGetPageNoHandler:Com.Lormevik.View.ILayoutViewVPageInvoker, SelmeRia-Xamarin")] get;
        }

    }
}
