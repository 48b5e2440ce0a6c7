using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']"
    [Register ("com/lormevik/view/ILayoutView$PDFLayoutListener", "", "Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker")]
    public interface ILayoutViewPDFLayoutListener : IJavaObject, IDisposable, IJavaPeerable
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFAnnotTapped' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.lormevik.pdf.Page.Annotation']]"
        [Register ("OnPDFAnnotTapped", "(ILcom/lormevik/pdf/Page$Annotation;)V", "GetOnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_Handler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFAnnotTapped (int p0, global::Com.Lormevik.Pdf.Page.Annotation p1);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFBlankTapped' and count(parameter)=0]"
        [Register ("OnPDFBlankTapped", "()V", "GetOnPDFBlankTappedHandler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFBlankTapped ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFDoubleTapped' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
        [Register ("OnPDFDoubleTapped", "(FF)Z", "GetOnPDFDoubleTapped_FFHandler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        bool OnPDFDoubleTapped (float p0, float p1);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFLongPressed' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
        [Register ("OnPDFLongPressed", "(FF)V", "GetOnPDFLongPressed_FFHandler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFLongPressed (float p0, float p1);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFOpen3D' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("OnPDFOpen3D", "(Ljava/lang/String;)V", "GetOnPDFOpen3D_Ljava_lang_String_Handler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFOpen3D (string p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFOpenAttachment' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("OnPDFOpenAttachment", "(Ljava/lang/String;)V", "GetOnPDFOpenAttachment_Ljava_lang_String_Handler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFOpenAttachment (string p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFOpenJS' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("OnPDFOpenJS", "(Ljava/lang/String;)V", "GetOnPDFOpenJS_Ljava_lang_String_Handler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFOpenJS (string p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFOpenMovie' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("OnPDFOpenMovie", "(Ljava/lang/String;)V", "GetOnPDFOpenMovie_Ljava_lang_String_Handler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFOpenMovie (string p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFOpenSound' and count(parameter)=2 and parameter[1][@type='int[]'] and parameter[2][@type='java.lang.String']]"
        [Register ("OnPDFOpenSound", "([ILjava/lang/String;)V", "GetOnPDFOpenSound_arrayILjava_lang_String_Handler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFOpenSound (int[] p0, string p1);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFOpenURI' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("OnPDFOpenURI", "(Ljava/lang/String;)V", "GetOnPDFOpenURI_Ljava_lang_String_Handler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFOpenURI (string p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFPageChanged' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("OnPDFPageChanged", "(I)V", "GetOnPDFPageChanged_IHandler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFPageChanged (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFPageDisplayed' and count(parameter)=2 and parameter[1][@type='android.graphics.Canvas'] and parameter[2][@type='com.lormevik.view.ILayoutView.IVPage']]"
        [Register ("OnPDFPageDisplayed", "(Landroid/graphics/Canvas;Lcom/lormevik/view/ILayoutView$IVPage;)V", "GetOnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_Handler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFPageDisplayed (global::Android.Graphics.Canvas p0, global::Com.Lormevik.View.ILayoutViewVPage p1);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFPageModified' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("OnPDFPageModified", "(I)V", "GetOnPDFPageModified_IHandler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFPageModified (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFPageRendered' and count(parameter)=1 and parameter[1][@type='com.lormevik.view.ILayoutView.IVPage']]"
        [Register ("OnPDFPageRendered", "(Lcom/lormevik/view/ILayoutView$IVPage;)V", "GetOnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_Handler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFPageRendered (global::Com.Lormevik.View.ILayoutViewVPage p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFSearchFinished' and count(parameter)=1 and parameter[1][@type='boolean']]"
        [Register ("OnPDFSearchFinished", "(Z)V", "GetOnPDFSearchFinished_ZHandler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFSearchFinished (bool p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFSelectEnd' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("OnPDFSelectEnd", "(Ljava/lang/String;)V", "GetOnPDFSelectEnd_Ljava_lang_String_Handler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFSelectEnd (string p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFZoomEnd' and count(parameter)=0]"
        [Register ("OnPDFZoomEnd", "()V", "GetOnPDFZoomEndHandler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFZoomEnd ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView.PDFLayoutListener']/method[@name='OnPDFZoomStart' and count(parameter)=0]"
        [Register ("OnPDFZoomStart", "()V", "GetOnPDFZoomStartHandler:Com.Lormevik.View.ILayoutViewPDFLayoutListenerInvoker, SelmeRia-Xamarin")]
        void OnPDFZoomStart ();
    }
}
