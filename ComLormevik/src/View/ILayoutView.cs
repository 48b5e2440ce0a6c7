using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']"
    [Register ("com/lormevik/view/ILayoutView", "", "Com.Lormevik.View.ILayoutViewInvoker")]
    public interface ILayoutView : IJavaObject, IDisposable, IJavaPeerable
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='BundleRestorePos' and count(parameter)=1 and parameter[1][@type='android.os.Bundle']]"
        [Register ("BundleRestorePos", "(Landroid/os/Bundle;)V", "GetBundleRestorePos_Landroid_os_Bundle_Handler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void BundleRestorePos (global::Android.OS.Bundle p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='BundleSavePos' and count(parameter)=1 and parameter[1][@type='android.os.Bundle']]"
        [Register ("BundleSavePos", "(Landroid/os/Bundle;)V", "GetBundleSavePos_Landroid_os_Bundle_Handler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void BundleSavePos (global::Android.OS.Bundle p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='GetScreenX' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='int']]"
        [Register ("GetScreenX", "(FI)I", "GetGetScreenX_FIHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        int GetScreenX (float p0, int p1);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='GetScreenY' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='int']]"
        [Register ("GetScreenY", "(FI)I", "GetGetScreenY_FIHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        int GetScreenY (float p0, int p1);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFAddAnnotRect' and count(parameter)=5 and parameter[1][@type='float'] and parameter[2][@type='float'] and parameter[3][@type='float'] and parameter[4][@type='float'] and parameter[5][@type='int']]"
        [Register ("PDFAddAnnotRect", "(FFFFI)V", "GetPDFAddAnnotRect_FFFFIHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFAddAnnotRect (float p0, float p1, float p2, float p3, int p4);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFCanSave' and count(parameter)=0]"
        [Register ("PDFCanSave", "()Z", "GetPDFCanSaveHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        bool PDFCanSave ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFCancelAnnot' and count(parameter)=0]"
        [Register ("PDFCancelAnnot", "()V", "GetPDFCancelAnnotHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFCancelAnnot ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFClose' and count(parameter)=0]"
        [Register ("PDFClose", "()V", "GetPDFCloseHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFClose ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFEditAnnot' and count(parameter)=0]"
        [Register ("PDFEditAnnot", "()V", "GetPDFEditAnnotHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFEditAnnot ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFEndAnnot' and count(parameter)=0]"
        [Register ("PDFEndAnnot", "()V", "GetPDFEndAnnotHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFEndAnnot ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFFind' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFFind", "(I)V", "GetPDFFind_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFFind (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFFindEnd' and count(parameter)=0]"
        [Register ("PDFFindEnd", "()V", "GetPDFFindEndHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFFindEnd ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFFindStart' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean'] and parameter[3][@type='boolean']]"
        [Register ("PDFFindStart", "(Ljava/lang/String;ZZ)V", "GetPDFFindStart_Ljava_lang_String_ZZHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFFindStart (string p0, bool p1, bool p2);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFGetCurrPage' and count(parameter)=0]"
        [Register ("PDFGetCurrPage", "()I", "GetPDFGetCurrPageHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        int PDFGetCurrPage ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFGetDoc' and count(parameter)=0]"
        [Register ("PDFGetDoc", "()Lcom/lormevik/pdf/Document;", "GetPDFGetDocHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        global::Com.Lormevik.Pdf.Document PDFGetDoc ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFGotoPage' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFGotoPage", "(I)V", "GetPDFGotoPage_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFGotoPage (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFOpen' and count(parameter)=2 and parameter[1][@type='com.lormevik.pdf.Document'] and parameter[2][@type='com.lormevik.view.ILayoutView.PDFLayoutListener']]"
        [Register ("PDFOpen", "(Lcom/lormevik/pdf/Document;Lcom/lormevik/view/ILayoutView$PDFLayoutListener;)V", "GetPDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Handler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFOpen (global::Com.Lormevik.Pdf.Document p0, global::Com.Lormevik.View.ILayoutViewPDFLayoutListener p1);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFPerformAnnot' and count(parameter)=0]"
        [Register ("PDFPerformAnnot", "()V", "GetPDFPerformAnnotHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFPerformAnnot ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFRedo' and count(parameter)=0]"
        [Register ("PDFRedo", "()V", "GetPDFRedoHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFRedo ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFRemoveAnnot' and count(parameter)=0]"
        [Register ("PDFRemoveAnnot", "()V", "GetPDFRemoveAnnotHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFRemoveAnnot ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSave' and count(parameter)=0]"
        [Register ("PDFSave", "()Z", "GetPDFSaveHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        bool PDFSave ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFScrolltoPage' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFScrolltoPage", "(I)V", "GetPDFScrolltoPage_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFScrolltoPage (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetAttachment' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("PDFSetAttachment", "(Ljava/lang/String;)Z", "GetPDFSetAttachment_Ljava_lang_String_Handler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        bool PDFSetAttachment (string p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetEditbox' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFSetEditbox", "(I)V", "GetPDFSetEditbox_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFSetEditbox (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetEllipse' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFSetEllipse", "(I)V", "GetPDFSetEllipse_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFSetEllipse (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetInk' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFSetInk", "(I)V", "GetPDFSetInk_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFSetInk (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetLine' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFSetLine", "(I)V", "GetPDFSetLine_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFSetLine (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetNote' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFSetNote", "(I)V", "GetPDFSetNote_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFSetNote (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetPolygon' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFSetPolygon", "(I)V", "GetPDFSetPolygon_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFSetPolygon (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetPolyline' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFSetPolyline", "(I)V", "GetPDFSetPolyline_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFSetPolyline (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetRect' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFSetRect", "(I)V", "GetPDFSetRect_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFSetRect (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetSelMarkup' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFSetSelMarkup", "(I)Z", "GetPDFSetSelMarkup_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        bool PDFSetSelMarkup (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetSelect' and count(parameter)=0]"
        [Register ("PDFSetSelect", "()V", "GetPDFSetSelectHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFSetSelect ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetStamp' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFSetStamp", "(I)V", "GetPDFSetStamp_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFSetStamp (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFSetView' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("PDFSetView", "(I)V", "GetPDFSetView_IHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFSetView (int p0);
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFUndo' and count(parameter)=0]"
        [Register ("PDFUndo", "()V", "GetPDFUndoHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFUndo ();
        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/interface[@name='ILayoutView']/method[@name='PDFUpdateCurrPage' and count(parameter)=0]"
        [Register ("PDFUpdateCurrPage", "()V", "GetPDFUpdateCurrPageHandler:Com.Lormevik.View.ILayoutViewInvoker, SelmeRia-Xamarin")]
        void PDFUpdateCurrPage ();
    }
}
