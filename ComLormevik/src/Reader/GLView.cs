/*
 * Binds the Java view class com/lormevik/reader/GLView to C#, so managed code can call its members
 * and managed subclasses can override them. Outgoing calls go through the static _members table:
 * each wrapper packs its arguments into a stack-allocated JniArgumentValue array and invokes the
 * Java member by its "name.signature" key. Incoming calls arrive at the static n_ methods, which
 * Java reaches through delegates built lazily by the Get...Handler connectors named in each
 * Register attribute; these resolve the managed peer and call the virtual C# method. The STA_
 * constants mirror Java static fields, and four find and position methods are bound non-virtually
 * with no connector.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Opengl;
using Android.Runtime;
using Android.Util;
using Com.Lormevik.Annotui;
using Com.Lormevik.Pdf;
using Com.Lormevik.View;
using Java.Interop;
using Javax.Microedition.Khronos.Egl;
using Javax.Microedition.Khronos.Opengles;

namespace Com.Lormevik.Reader
{
    /// <summary>
    /// Managed peer of com/lormevik/reader/GLView. DoNotGenerateAcw means no Java wrapper class is
    /// emitted for this type, so the Java class must already exist. Every Register name and
    /// signature below must match a member on it exactly, or the lookup fails when first used.
    /// </summary>
    [Register("com/lormevik/reader/GLView", DoNotGenerateAcw = true)]
    public class GLView : GLSurfaceView, GLCanvas.ICanvasListener
    {
        /// <summary>
        /// Mirrors the Java static field STA_ANNOT. Each STA_ value is a compile-time copy, so
        /// callers get the number baked in; if the Java field changes, this constant must change
        /// with it or the two sides disagree. Across the set the values are 0 through 11 plus this
        /// 100, with no value repeated.
        /// </summary>
        [Register("STA_ANNOT")]
        public const int StaAnnot = 100;

        [Register("STA_EDITBOX")]
        public const int StaEditbox = 9;

        [Register("STA_ELLIPSE")]
        public const int StaEllipse = 5;

        [Register("STA_INK")]
        public const int StaInk = 3;

        [Register("STA_LINE")]
        public const int StaLine = 7;

        /// <summary>
        /// Zero belongs only to this constant in the set, so a mode value of 0 read back from Java
        /// compares equal to StaNone and to nothing else here.
        /// </summary>
        [Register("STA_NONE")]
        public const int StaNone = 0;

        [Register("STA_NOTE")]
        public const int StaNote = 6;

        [Register("STA_POLYGON")]
        public const int StaPolygon = 10;

        [Register("STA_POLYLINE")]
        public const int StaPolyline = 11;

        [Register("STA_RECT")]
        public const int StaRect = 4;

        [Register("STA_SELECT")]
        public const int StaSelect = 2;

        [Register("STA_STAMP")]
        public const int StaStamp = 8;

        [Register("STA_ZOOM")]
        public const int StaZoom = 1;

        /// <summary>
        /// Shared by every wrapper in the class: it holds the JNI class reference for
        /// com/lormevik/reader/GLView and caches method IDs under their "name.signature" strings.
        /// Each key string below must match the Java member exactly, including the $ in nested
        /// class names, or the lookup fails the first time that member is used.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/lormevik/reader/GLView", typeof(GLView));

        /// <summary>
        /// Exposes the jclass handle held by _members to other binding code in the assembly that
        /// needs the Java class directly rather than an instance.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Returning the shared _members lets the Invoke* helpers compare the peer's runtime type
        /// with GLView. For a plain GLView they make an ordinary virtual JNI call. For a managed
        /// subclass they call the Java GLView method non-virtually, so a C# override that calls
        /// base does not bounce back into itself through Java dispatch.
        /// </summary>
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// Together with ThresholdType, this tells the Java.Lang.Object base which Java class and
        /// managed type this binding stops at, which is how its machinery tells a bare GLView apart
        /// from a managed subclass.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used by the runtime to wrap a Java GLView that already exists, for example when
        /// GetObject&lt;GLView&gt; meets a handle that has no managed peer yet. The transfer value
        /// says whether this wrapper takes over the reference it is given.
        /// </summary>
        protected GLView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Creates a new Java GLView for the given context. The base call passes IntPtr.Zero, so no
        /// Java object exists yet when the body starts; the body builds one unless a handle is
        /// already present.
        /// </summary>
        [global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;)V", "")]
        public unsafe GLView(global::Android.Content.Context p0) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Handle is already non-zero when Java created the object first and the runtime is now
            // constructing its managed peer. Building a second Java object here would leave one of
            // the two without a partner.
            if (Handle != IntPtr.Zero)
                return;

            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // A null context goes to Java as a null reference; nothing on this side rejects
                // it, so any check happens in the Java constructor.
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                // The runtime type is passed so that, for a managed subclass, the Java object is
                // created from that subclass's Java class rather than from GLView itself.
                var __r = _members.InstanceMethods.StartCreateInstance("(Landroid/content/Context;)V", this.GetType(), __args);
                // TransferLocalRef lets the peer take over the local reference returned by
                // StartCreateInstance and keep its own longer-lived one. SetHandle has to run
                // before FinishCreateInstance, because the constructor call needs this instance's
                // handle.
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                // Runs the Java constructor with the same signature and arguments, completing the
                // object begun by StartCreateInstance.
                _members.InstanceMethods.FinishCreateInstance("(Landroid/content/Context;)V", this, __args);
            }
            finally
            {
                // Keeps the managed Context wrapper reachable until the JNI call returns, so its
                // handle cannot be released while Java is still reading it.
                global::System.GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// Same flow as the one-argument constructor but also forwards an attribute set, the
        /// constructor form Android's layout inflater calls.
        /// </summary>
        [global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
        public unsafe GLView(global::Android.Content.Context p0, global::Android.Util.IAttributeSet p1) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            try
            {
                var __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                // Each of the two arguments becomes a null JNI reference on its own when it is
                // null, so either may be null independently of the other.
                __args[1] = new JniArgumentValue((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p1).Handle);
                var __r = _members.InstanceMethods.StartCreateInstance("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this.GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
            }
            finally
            {
                // Both wrappers stay alive for the whole constructor call, for the same reason as
                // in the one-argument constructor.
                global::System.GC.KeepAlive(p0);
                global::System.GC.KeepAlive(p1);
            }
        }

        /// <summary>
        /// Entry point Java reaches when BundleRestorePos runs on an object whose managed peer
        /// overrides it. Both handles use DoNotTransfer because they are local references owned by
        /// the JNI call frame, not by the wrappers. The call then goes through the virtual C#
        /// method, so any override runs.
        /// </summary>
        static void n_BundleRestorePos_Landroid_os_Bundle_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Android.OS.Bundle p0 = Java.Lang.Object.GetObject<Android.OS.Bundle>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.BundleRestorePos(p0);
        }
        
        /// <summary>
        /// The third Register value must equal the name of the static handler method below; the
        /// runtime finds that method by this string when a managed subclass overrides
        /// BundleRestorePos.
        /// </summary>
        [Register("BundleRestorePos", "(Landroid/os/Bundle;)V", "GetBundleRestorePos_Landroid_os_Bundle_Handler")]
        public virtual unsafe void BundleRestorePos(global::Android.OS.Bundle p0)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                // The key joins the method name and its JNI signature with a dot. _members
                // resolves the method ID once and reuses it on later calls.
                _members.InstanceMethods.InvokeVirtualVoidMethod("BundleRestorePos.(Landroid/os/Bundle;)V", this, __args);
            }
            finally
            {
                global::System.GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// Caches the marshalling delegate. Holding it in a static field keeps it reachable for as
        /// long as Java may call through the function pointer made from it.
        /// </summary>
        static Delegate cb_BundleRestorePos_Landroid_os_Bundle_;
        
        /// <summary>
        /// Builds the delegate on first request and returns the same instance afterwards.
        /// JNINativeWrapper.CreateDelegate wraps n_BundleRestorePos so a managed exception is
        /// turned into a Java one instead of unwinding through Java frames. The cast picks
        /// _JniMarshal_PPL_V: env and this pointers, one object reference, void result.
        /// </summary>
        static Delegate GetBundleRestorePos_Landroid_os_Bundle_Handler()
        {
            if (cb_BundleRestorePos_Landroid_os_Bundle_ == null)
                cb_BundleRestorePos_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V) n_BundleRestorePos_Landroid_os_Bundle_);
            return cb_BundleRestorePos_Landroid_os_Bundle_;
        }

        /// <summary>
        /// Java-to-managed entry for BundleSavePos, resolving the peer and the Bundle the same way
        /// as the restore path.
        /// </summary>
        static void n_BundleSavePos_Landroid_os_Bundle_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Android.OS.Bundle p0 = Java.Lang.Object.GetObject<Android.OS.Bundle>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.BundleSavePos(p0);
        }

        /// <summary>
        /// Passes the Bundle straight through. GLView declares no instance fields, so the managed
        /// wrapper adds no state of its own; whatever is saved or restored lives in the Java object
        /// and the Bundle.
        /// </summary>
        [Register("BundleSavePos", "(Landroid/os/Bundle;)V", "GetBundleSavePos_Landroid_os_Bundle_Handler")]
        public virtual unsafe void BundleSavePos(global::Android.OS.Bundle p0)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("BundleSavePos.(Landroid/os/Bundle;)V", this, __args);
            }
            finally
            {
                global::System.GC.KeepAlive(p0);
            }
        }

        static Delegate cb_BundleSavePos_Landroid_os_Bundle_;
        
        static Delegate GetBundleSavePos_Landroid_os_Bundle_Handler()
        {
            if (cb_BundleSavePos_Landroid_os_Bundle_ == null)
                cb_BundleSavePos_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V) n_BundleSavePos_Landroid_os_Bundle_);
            return cb_BundleSavePos_Landroid_os_Bundle_;
        }

        /// <summary>
        /// Primitive arguments arrive by value, so unlike the reference-taking entry points only
        /// the this pointer needs a GetObject lookup.
        /// </summary>
        static void n_PDFAddAnnotRect_FFFFI(IntPtr jnienv, IntPtr native__this, float p0, float p1, float p2, float p3, int p4)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFAddAnnotRect(p0, p1, p2, p3, p4);
        }

        /// <summary>
        /// Four floats and an int, in the order of the (FFFFI)V signature. Changing a parameter
        /// type or its position here without changing the signature string would make the JNI
        /// lookup fail.
        /// </summary>
        [Register("PDFAddAnnotRect", "(FFFFI)V", "GetPDFAddAnnotRect_FFFFIHandler")]
        public virtual unsafe void PDFAddAnnotRect(float p0, float p1, float p2, float p3, int p4)
        {
            // No try/finally is needed: all five arguments are primitives copied into the argument
            // array, so there is no managed wrapper to keep alive and no local reference to free.
            JniArgumentValue* __args = stackalloc JniArgumentValue[5];
            __args[0] = new JniArgumentValue(p0);
            __args[1] = new JniArgumentValue(p1);
            __args[2] = new JniArgumentValue(p2);
            __args[3] = new JniArgumentValue(p3);
            __args[4] = new JniArgumentValue(p4);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFAddAnnotRect.(FFFFI)V", this, __args);
        }

        static Delegate cb_PDFAddAnnotRect_FFFFI;
        
        static Delegate GetPDFAddAnnotRect_FFFFIHandler()
        {
            // _JniMarshal_PPFFFFI_V encodes env, this, four floats, an int and a void return, and
            // must line up exactly with n_PDFAddAnnotRect's parameter list.
            if (cb_PDFAddAnnotRect_FFFFI == null)
                cb_PDFAddAnnotRect_FFFFI = JNINativeWrapper.CreateDelegate((_JniMarshal_PPFFFFI_V) n_PDFAddAnnotRect_FFFFI);
            return cb_PDFAddAnnotRect_FFFFI;
        }

        /// <summary>
        /// Returns the managed result to Java; the _JniMarshal_PP_Z delegate type carries it back
        /// as a JNI boolean.
        /// </summary>
        static bool n_PDFCanSave(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.PDFCanSave();
        }

        [Register("PDFCanSave", "()Z", "GetPDFCanSaveHandler")]
        public virtual unsafe bool PDFCanSave()
        {
            // Passes null for the argument array because the Java method takes no parameters; the
            // boolean comes back directly from the JNI call.
            return _members.InstanceMethods.InvokeVirtualBooleanMethod("PDFCanSave.()Z", this, null);
        }

        static Delegate cb_PDFCanSave;
        
        static Delegate GetPDFCanSaveHandler()
        {
            if (cb_PDFCanSave == null)
                cb_PDFCanSave = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_Z) n_PDFCanSave);
            return cb_PDFCanSave;
        }

        /// <summary>
        /// Parameterless void entry. The ()V members that follow share this shape: resolve the
        /// peer, then call the virtual method, marshalled through _JniMarshal_PP_V.
        /// </summary>
        static void n_PDFCancelAnnot(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFCancelAnnot();
        }
        
        [Register("PDFCancelAnnot", "()V", "GetPDFCancelAnnotHandler")]
        public virtual unsafe void PDFCancelAnnot()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFCancelAnnot.()V", this, null);
        }

        static Delegate cb_PDFCancelAnnot;
        
        static Delegate GetPDFCancelAnnotHandler()
        {
            if (cb_PDFCancelAnnot == null)
                cb_PDFCancelAnnot = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFCancelAnnot);
            return cb_PDFCancelAnnot;
        }

        /// <summary>
        /// Entry for PDFClose. Because the managed wrapper keeps no state, nothing on this side
        /// needs releasing when the Java view closes its document.
        /// </summary>
        static void n_PDFClose(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFClose();
        }
        
        [Register("PDFClose", "()V", "GetPDFCloseHandler")]
        public virtual unsafe void PDFClose()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFClose.()V", this, null);
        }

        static Delegate cb_PDFClose;
        
        static Delegate GetPDFCloseHandler()
        {
            if (cb_PDFClose == null)
                cb_PDFClose = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFClose);
            return cb_PDFClose;
        }

        static void n_PDFEditAnnot(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFEditAnnot();
        }
        
        [Register("PDFEditAnnot", "()V", "GetPDFEditAnnotHandler")]
        public virtual unsafe void PDFEditAnnot()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFEditAnnot.()V", this, null);
        }

        static Delegate cb_PDFEditAnnot;
        
        static Delegate GetPDFEditAnnotHandler()
        {
            if (cb_PDFEditAnnot == null)
                cb_PDFEditAnnot = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFEditAnnot);
            return cb_PDFEditAnnot;
        }

        /// <summary>
        /// PDFEditAnnot, PDFEndAnnot, PDFCancelAnnot, PDFPerformAnnot and PDFRemoveAnnot are
        /// independent bindings; any order they must be called in is enforced by the Java object,
        /// not here.
        /// </summary>
        static void n_PDFEndAnnot(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFEndAnnot();
        }
        
        [Register("PDFEndAnnot", "()V", "GetPDFEndAnnotHandler")]
        public virtual unsafe void PDFEndAnnot()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFEndAnnot.()V", this, null);
        }

        static Delegate cb_PDFEndAnnot;
        
        static Delegate GetPDFEndAnnotHandler()
        {
            if (cb_PDFEndAnnot == null)
                cb_PDFEndAnnot = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFEndAnnot);
            return cb_PDFEndAnnot;
        }

        /// <summary>
        /// Bound non-virtually and without a connector: the third Register value is empty and the
        /// method is not virtual, so Java never calls into C# for it and a managed subclass cannot
        /// replace it. InvokeNonvirtualVoidMethod always runs GLView's own Java implementation,
        /// even on a subclass instance.
        /// </summary>
        [Register("PDFFind", "(I)V", "")]
        public unsafe void PDFFind(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeNonvirtualVoidMethod("PDFFind.(I)V", this, __args);
        }

        /// <summary>
        /// Same non-virtual, connector-free binding as PDFFind.
        /// </summary>
        [Register("PDFFindEnd", "()V", "")]
        public unsafe void PDFFindEnd()
        {
            _members.InstanceMethods.InvokeNonvirtualVoidMethod("PDFFindEnd.()V", this, null);
        }

        /// <summary>
        /// Non-virtual like PDFFind. The string is converted into a new Java string before the
        /// call, and the two booleans go across in the order of the (Ljava/lang/String;ZZ)V
        /// signature.
        /// </summary>
        [Register("PDFFindStart", "(Ljava/lang/String;ZZ)V", "")]
        public unsafe void PDFFindStart(string p0, bool p1, bool p2)
        {
            IntPtr native_p0 = JNIEnv.NewString(p0);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(native_p0);
                __args[1] = new JniArgumentValue(p1);
                __args[2] = new JniArgumentValue(p2);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod("PDFFindStart.(Ljava/lang/String;ZZ)V", this, __args);
            }
            finally
            {
                // The Java string is a local reference created here, so it is deleted in finally
                // whether or not the call throws; left undeleted, local references pile up in the
                // current JNI frame.
                JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        /// <summary>
        /// Returns the managed int straight to Java through _JniMarshal_PP_I.
        /// </summary>
        static int n_PDFGetCurrPage(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.PDFGetCurrPage();
        }
        
        [Register("PDFGetCurrPage", "()I", "GetPDFGetCurrPageHandler")]
        public virtual unsafe int PDFGetCurrPage()
        {
            return _members.InstanceMethods.InvokeVirtualInt32Method("PDFGetCurrPage.()I", this, null);
        }

        static Delegate cb_PDFGetCurrPage;
        
        static Delegate GetPDFGetCurrPageHandler()
        {
            if (cb_PDFGetCurrPage == null)
                cb_PDFGetCurrPage = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_I) n_PDFGetCurrPage);
            return cb_PDFGetCurrPage;
        }

        /// <summary>
        /// ToLocalJniHandle hands Java a new local reference to the document returned by the
        /// managed method, so the managed wrapper keeps its own reference and Java owns the new
        /// one.
        /// </summary>
        static IntPtr n_PDFGetDoc(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.PDFGetDoc());
        }
        
        [Register("PDFGetDoc", "()Lcom/lormevik/pdf/Document;", "GetPDFGetDocHandler")]
        public virtual unsafe global::Com.Lormevik.Pdf.Document PDFGetDoc()
        {
            // The returned local reference goes to GetObject with TransferLocalRef, so the wrapper
            // takes it over and no separate DeleteLocalRef is needed. If a managed Document peer
            // already exists for that Java object, it may be returned instead of a new wrapper.
            return Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document>(_members.InstanceMethods.InvokeVirtualObjectMethod("PDFGetDoc.()Lcom/lormevik/pdf/Document;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
        }

        static Delegate cb_PDFGetDoc;
        
        static Delegate GetPDFGetDocHandler()
        {
            if (cb_PDFGetDoc == null)
                cb_PDFGetDoc = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L) n_PDFGetDoc);
            return cb_PDFGetDoc;
        }

        /// <summary>
        /// Non-virtual like the find methods. The two ints are passed in order, and the result type
        /// GLLayout$PDFPos is the JNI name of the nested class PDFPos inside GLLayout.
        /// </summary>
        [Register("PDFGetPos", "(II)Lcom/lormevik/view/GLLayout$PDFPos;", "")]
        public unsafe global::Com.Lormevik.View.GLLayout.PDFPos PDFGetPos(int p0, int p1)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[2];
            __args[0] = new JniArgumentValue(p0);
            __args[1] = new JniArgumentValue(p1);
            // As with PDFGetDoc, TransferLocalRef lets the wrapper own the returned reference.
            return Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.PDFPos>(_members.InstanceMethods.InvokeNonvirtualObjectMethod("PDFGetPos.(II)Lcom/lormevik/view/GLLayout$PDFPos;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
        }

        static void n_PDFGotoPage_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFGotoPage(p0);
        }

        /// <summary>
        /// PDFGotoPage and PDFScrolltoPage marshal identically, one int each; any difference
        /// between them lies in the Java methods.
        /// </summary>
        [Register("PDFGotoPage", "(I)V", "GetPDFGotoPage_IHandler")]
        public virtual unsafe void PDFGotoPage(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFGotoPage.(I)V", this, __args);
        }

        static Delegate cb_PDFGotoPage_I;
        
        static Delegate GetPDFGotoPage_IHandler()
        {
            if (cb_PDFGotoPage_I == null)
                cb_PDFGotoPage_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFGotoPage_I);
            return cb_PDFGotoPage_I;
        }

        /// <summary>
        /// Resolves three reference arguments with DoNotTransfer. The listener is looked up as the
        /// managed interface type, so a Java object implementing it gets an interface wrapper. The
        /// final int arrives by value.
        /// </summary>
        static void n_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Lcom_lormevik_reader_GLCanvas_I(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, int p3)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Lormevik.Pdf.Document p0 = Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document>(native_p0, JniHandleOwnership.DoNotTransfer);
            global::Com.Lormevik.View.ILayoutViewPDFLayoutListener p1 = Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener>(native_p1, JniHandleOwnership.DoNotTransfer);
            GLCanvas p2 = Java.Lang.Object.GetObject<GLCanvas>(native_p2, JniHandleOwnership.DoNotTransfer);
            __this.PDFOpen(p0, p1, p2, p3);
        }
        
        /// <summary>
        /// The connector string must match the handler method name below character for character,
        /// including its selmeria segment; otherwise a C# override of PDFOpen is not hooked up.
        /// </summary>
        [Register("PDFOpen", "(Lcom/lormevik/pdf/Document;Lcom/lormevik/view/ILayoutView$PDFLayoutListener;Lcom/lormevik/reader/GLCanvas;I)V", "GetPDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Lcom_lormevik_reader_GLCanvas_IHandler")]
        public virtual unsafe void PDFOpen(global::Com.Lormevik.Pdf.Document p0, global::Com.Lormevik.View.ILayoutViewPDFLayoutListener p1, GLCanvas p2, int p3)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[4];
                // Each reference argument becomes a null JNI reference when null; the int comes
                // last, matching the ...GLCanvas;I)V order.
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                __args[1] = new JniArgumentValue((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p1).Handle);
                __args[2] = new JniArgumentValue((p2 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p2).Handle);
                __args[3] = new JniArgumentValue(p3);
                _members.InstanceMethods.InvokeVirtualVoidMethod("PDFOpen.(Lcom/lormevik/pdf/Document;Lcom/lormevik/view/ILayoutView$PDFLayoutListener;Lcom/lormevik/reader/GLCanvas;I)V", this, __args);
            }
            finally
            {
                // All three wrappers stay reachable until Java returns; the int needs no such
                // guard.
                global::System.GC.KeepAlive(p0);
                global::System.GC.KeepAlive(p1);
                global::System.GC.KeepAlive(p2);
            }
        }

        static Delegate cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Lcom_lormevik_reader_GLCanvas_I;
        
        static Delegate GetPDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Lcom_lormevik_reader_GLCanvas_IHandler()
        {
            // _JniMarshal_PPLLLI_V: env, this, three object references, one int, void result.
            if (cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Lcom_lormevik_reader_GLCanvas_I == null)
                cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Lcom_lormevik_reader_GLCanvas_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLLLI_V) n_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Lcom_lormevik_reader_GLCanvas_I);
            return cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Lcom_lormevik_reader_GLCanvas_I;
        }

        static void n_PDFPerformAnnot(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFPerformAnnot();
        }
        
        [Register("PDFPerformAnnot", "()V", "GetPDFPerformAnnotHandler")]
        public virtual unsafe void PDFPerformAnnot()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFPerformAnnot.()V", this, null);
        }

        static Delegate cb_PDFPerformAnnot;
        
        static Delegate GetPDFPerformAnnotHandler()
        {
            if (cb_PDFPerformAnnot == null)
                cb_PDFPerformAnnot = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFPerformAnnot);
            return cb_PDFPerformAnnot;
        }

        static void n_PDFRedo(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFRedo();
        }
        
        /// <summary>
        /// PDFUndo and PDFRedo are separate bindings. Nothing on the managed side links them or
        /// tracks history.
        /// </summary>
        [Register("PDFRedo", "()V", "GetPDFRedoHandler")]
        public virtual unsafe void PDFRedo()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFRedo.()V", this, null);
        }

        static Delegate cb_PDFRedo;
        
        static Delegate GetPDFRedoHandler()
        {
            if (cb_PDFRedo == null)
                cb_PDFRedo = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFRedo);
            return cb_PDFRedo;
        }

        static void n_PDFRemoveAnnot(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFRemoveAnnot();
        }
        
        [Register("PDFRemoveAnnot", "()V", "GetPDFRemoveAnnotHandler")]
        public virtual unsafe void PDFRemoveAnnot()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFRemoveAnnot.()V", this, null);
        }

        static Delegate cb_PDFRemoveAnnot;
        
        static Delegate GetPDFRemoveAnnotHandler()
        {
            if (cb_PDFRemoveAnnot == null)
                cb_PDFRemoveAnnot = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFRemoveAnnot);
            return cb_PDFRemoveAnnot;
        }

        static void n_PDFRestoreView(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFRestoreView();
        }
        
        /// <summary>
        /// Like PDFSaveView, this passes no data. Any view state saved by one and restored by the
        /// other is held entirely in the Java object.
        /// </summary>
        [Register("PDFRestoreView", "()V", "GetPDFRestoreViewHandler")]
        public virtual unsafe void PDFRestoreView()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFRestoreView.()V", this, null);
        }

        static Delegate cb_PDFRestoreView;
        
        static Delegate GetPDFRestoreViewHandler()
        {
            if (cb_PDFRestoreView == null)
                cb_PDFRestoreView = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFRestoreView);
            return cb_PDFRestoreView;
        }

        /// <summary>
        /// Result goes back to Java as a boolean through _JniMarshal_PP_Z, the same shape as
        /// PDFCanSave.
        /// </summary>
        static bool n_PDFSave(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.PDFSave();
        }
        
        [Register("PDFSave", "()Z", "GetPDFSaveHandler")]
        public virtual unsafe bool PDFSave()
        {
            return _members.InstanceMethods.InvokeVirtualBooleanMethod("PDFSave.()Z", this, null);
        }

        static Delegate cb_PDFSave;
        
        static Delegate GetPDFSaveHandler()
        {
            if (cb_PDFSave == null)
                cb_PDFSave = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_Z) n_PDFSave);
            return cb_PDFSave;
        }

        static void n_PDFSaveView(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSaveView();
        }
        
        [Register("PDFSaveView", "()V", "GetPDFSaveViewHandler")]
        public virtual unsafe void PDFSaveView()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSaveView.()V", this, null);
        }

        static Delegate cb_PDFSaveView;
        
        static Delegate GetPDFSaveViewHandler()
        {
            if (cb_PDFSaveView == null)
                cb_PDFSaveView = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFSaveView);
            return cb_PDFSaveView;
        }

        static void n_PDFScrolltoPage_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFScrolltoPage(p0);
        }

        [Register("PDFScrolltoPage", "(I)V", "GetPDFScrolltoPage_IHandler")]
        public virtual unsafe void PDFScrolltoPage(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFScrolltoPage.(I)V", this, __args);
        }

        static Delegate cb_PDFScrolltoPage_I;
        
        static Delegate GetPDFScrolltoPage_IHandler()
        {
            if (cb_PDFScrolltoPage_I == null)
                cb_PDFScrolltoPage_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFScrolltoPage_I);
            return cb_PDFScrolltoPage_I;
        }

        /// <summary>
        /// The colour travels as a plain int; no conversion to an Android Color happens on this
        /// side.
        /// </summary>
        static void n_PDFSetBGColor_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetBGColor(p0);
        }

        [Register("PDFSetBGColor", "(I)V", "GetPDFSetBGColor_IHandler")]
        public virtual unsafe void PDFSetBGColor(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetBGColor.(I)V", this, __args);
        }

        static Delegate cb_PDFSetBGColor_I;
        
        static Delegate GetPDFSetBGColor_IHandler()
        {
            if (cb_PDFSetBGColor_I == null)
                cb_PDFSetBGColor_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFSetBGColor_I);
            return cb_PDFSetBGColor_I;
        }

        static void n_PDFSetEditbox_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetEditbox(p0);
        }

        /// <summary>
        /// Each PDFSet... method that takes one int uses the same _JniMarshal_PPI_V delegate shape;
        /// only the key string and Java method differ.
        /// </summary>
        [Register("PDFSetEditbox", "(I)V", "GetPDFSetEditbox_IHandler")]
        public virtual unsafe void PDFSetEditbox(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetEditbox.(I)V", this, __args);
        }

        static Delegate cb_PDFSetEditbox_I;
        
        static Delegate GetPDFSetEditbox_IHandler()
        {
            if (cb_PDFSetEditbox_I == null)
                cb_PDFSetEditbox_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFSetEditbox_I);
            return cb_PDFSetEditbox_I;
        }

        static void n_PDFSetEllipse_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetEllipse(p0);
        }

        [Register("PDFSetEllipse", "(I)V", "GetPDFSetEllipse_IHandler")]
        public virtual unsafe void PDFSetEllipse(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetEllipse.(I)V", this, __args);
        }

        static Delegate cb_PDFSetEllipse_I;
        
        static Delegate GetPDFSetEllipse_IHandler()
        {
            if (cb_PDFSetEllipse_I == null)
                cb_PDFSetEllipse_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFSetEllipse_I);
            return cb_PDFSetEllipse_I;
        }

        static void n_PDFSetInk_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetInk(p0);
        }

        [Register("PDFSetInk", "(I)V", "GetPDFSetInk_IHandler")]
        public virtual unsafe void PDFSetInk(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetInk.(I)V", this, __args);
        }

        static Delegate cb_PDFSetInk_I;
        
        static Delegate GetPDFSetInk_IHandler()
        {
            if (cb_PDFSetInk_I == null)
                cb_PDFSetInk_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFSetInk_I);
            return cb_PDFSetInk_I;
        }

        static void n_PDFSetLine_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetLine(p0);
        }

        [Register("PDFSetLine", "(I)V", "GetPDFSetLine_IHandler")]
        public virtual unsafe void PDFSetLine(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetLine.(I)V", this, __args);
        }

        static Delegate cb_PDFSetLine_I;
        
        static Delegate GetPDFSetLine_IHandler()
        {
            if (cb_PDFSetLine_I == null)
                cb_PDFSetLine_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFSetLine_I);
            return cb_PDFSetLine_I;
        }

        static void n_PDFSetNote_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetNote(p0);
        }

        [Register("PDFSetNote", "(I)V", "GetPDFSetNote_IHandler")]
        public virtual unsafe void PDFSetNote(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetNote.(I)V", this, __args);
        }

        static Delegate cb_PDFSetNote_I;
        
        static Delegate GetPDFSetNote_IHandler()
        {
            if (cb_PDFSetNote_I == null)
                cb_PDFSetNote_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFSetNote_I);
            return cb_PDFSetNote_I;
        }

        static void n_PDFSetPolygon_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetPolygon(p0);
        }

        [Register("PDFSetPolygon", "(I)V", "GetPDFSetPolygon_IHandler")]
        public virtual unsafe void PDFSetPolygon(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetPolygon.(I)V", this, __args);
        }

        static Delegate cb_PDFSetPolygon_I;
        
        static Delegate GetPDFSetPolygon_IHandler()
        {
            if (cb_PDFSetPolygon_I == null)
                cb_PDFSetPolygon_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFSetPolygon_I);
            return cb_PDFSetPolygon_I;
        }

        static void n_PDFSetPolyline_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetPolyline(p0);
        }

        [Register("PDFSetPolyline", "(I)V", "GetPDFSetPolyline_IHandler")]
        public virtual unsafe void PDFSetPolyline(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetPolyline.(I)V", this, __args);
        }

        static Delegate cb_PDFSetPolyline_I;
        
        static Delegate GetPDFSetPolyline_IHandler()
        {
            if (cb_PDFSetPolyline_I == null)
                cb_PDFSetPolyline_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFSetPolyline_I);
            return cb_PDFSetPolyline_I;
        }

        static void n_PDFSetRect_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetRect(p0);
        }

        [Register("PDFSetRect", "(I)V", "GetPDFSetRect_IHandler")]
        public virtual unsafe void PDFSetRect(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetRect.(I)V", this, __args);
        }

        static Delegate cb_PDFSetRect_I;
        
        static Delegate GetPDFSetRect_IHandler()
        {
            if (cb_PDFSetRect_I == null)
                cb_PDFSetRect_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFSetRect_I);
            return cb_PDFSetRect_I;
        }

        /// <summary>
        /// Among the PDFSet... methods, only this one returns a value; _JniMarshal_PPI_Z carries
        /// one int in and a boolean out.
        /// </summary>
        static bool n_PDFSetSelMarkup_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.PDFSetSelMarkup(p0);
        }

        [Register("PDFSetSelMarkup", "(I)Z", "GetPDFSetSelMarkup_IHandler")]
        public virtual unsafe bool PDFSetSelMarkup(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            // The boolean comes straight from the Java method; this wrapper adds no interpretation
            // of it.
            return _members.InstanceMethods.InvokeVirtualBooleanMethod("PDFSetSelMarkup.(I)Z", this, __args);
        }

        static Delegate cb_PDFSetSelMarkup_I;
        
        static Delegate GetPDFSetSelMarkup_IHandler()
        {
            if (cb_PDFSetSelMarkup_I == null)
                cb_PDFSetSelMarkup_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_Z) n_PDFSetSelMarkup_I);
            return cb_PDFSetSelMarkup_I;
        }

        /// <summary>
        /// PDFSetSelect takes no argument, unlike the PDFSet... methods around it, so it uses
        /// _JniMarshal_PP_V.
        /// </summary>
        static void n_PDFSetSelect(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetSelect();
        }
        
        [Register("PDFSetSelect", "()V", "GetPDFSetSelectHandler")]
        public virtual unsafe void PDFSetSelect()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetSelect.()V", this, null);
        }

        static Delegate cb_PDFSetSelect;
        
        static Delegate GetPDFSetSelectHandler()
        {
            if (cb_PDFSetSelect == null)
                cb_PDFSetSelect = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFSetSelect);
            return cb_PDFSetSelect;
        }

        static void n_PDFSetStamp_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetStamp(p0);
        }

        [Register("PDFSetStamp", "(I)V", "GetPDFSetStamp_IHandler")]
        public virtual unsafe void PDFSetStamp(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetStamp.(I)V", this, __args);
        }

        static Delegate cb_PDFSetStamp_I;
        
        static Delegate GetPDFSetStamp_IHandler()
        {
            if (cb_PDFSetStamp_I == null)
                cb_PDFSetStamp_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFSetStamp_I);
            return cb_PDFSetStamp_I;
        }

        static void n_PDFSetView_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFSetView(p0);
        }

        [Register("PDFSetView", "(I)V", "GetPDFSetView_IHandler")]
        public virtual unsafe void PDFSetView(int p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFSetView.(I)V", this, __args);
        }

        static Delegate cb_PDFSetView_I;
        
        static Delegate GetPDFSetView_IHandler()
        {
            if (cb_PDFSetView_I == null)
                cb_PDFSetView_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V) n_PDFSetView_I);
            return cb_PDFSetView_I;
        }

        static void n_PDFUndo(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFUndo();
        }
        
        [Register("PDFUndo", "()V", "GetPDFUndoHandler")]
        public virtual unsafe void PDFUndo()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFUndo.()V", this, null);
        }

        static Delegate cb_PDFUndo;
        
        static Delegate GetPDFUndoHandler()
        {
            if (cb_PDFUndo == null)
                cb_PDFUndo = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFUndo);
            return cb_PDFUndo;
        }

        static void n_PDFUpdateCurrPage(IntPtr jnienv, IntPtr native__this)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PDFUpdateCurrPage();
        }
        
        /// <summary>
        /// Parameterless; the managed side passes nothing, so the current-page update works only
        /// from what the Java object already holds.
        /// </summary>
        [Register("PDFUpdateCurrPage", "()V", "GetPDFUpdateCurrPageHandler")]
        public virtual unsafe void PDFUpdateCurrPage()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("PDFUpdateCurrPage.()V", this, null);
        }

        static Delegate cb_PDFUpdateCurrPage;
        
        static Delegate GetPDFUpdateCurrPageHandler()
        {
            if (cb_PDFUpdateCurrPage == null)
                cb_PDFUpdateCurrPage = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V) n_PDFUpdateCurrPage);
            return cb_PDFUpdateCurrPage;
        }

        /// <summary>
        /// Resolves the Canvas wrapper with DoNotTransfer, since the reference belongs to the Java
        /// call frame.
        /// </summary>
        static void n_DrawLayer_Landroid_graphics_Canvas_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Graphics.Canvas p0 = Java.Lang.Object.GetObject<global::Android.Graphics.Canvas>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.DrawLayer(p0);
        }
        
        /// <summary>
        /// Registered under the Java name drawLayer with a lower-case d while the C# name is
        /// DrawLayer. JNI resolves the Register name, not the C# name; the same holds for
        /// setAnnotMenu, setReadOnly and toPDFRect.
        /// </summary>
        [Register("drawLayer", "(Landroid/graphics/Canvas;)V", "GetDrawLayer_Landroid_graphics_Canvas_Handler")]
        public virtual unsafe void DrawLayer(global::Android.Graphics.Canvas p0)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("drawLayer.(Landroid/graphics/Canvas;)V", this, __args);
            }
            finally
            {
                global::System.GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// The field name uses the Java spelling drawLayer; only the handler method name has to
        /// match the Register connector string.
        /// </summary>
        static Delegate cb_drawLayer_Landroid_graphics_Canvas_;
        
        static Delegate GetDrawLayer_Landroid_graphics_Canvas_Handler()
        {
            if (cb_drawLayer_Landroid_graphics_Canvas_ == null)
                cb_drawLayer_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V) n_DrawLayer_Landroid_graphics_Canvas_);
            return cb_drawLayer_Landroid_graphics_Canvas_;
        }

        static void n_SetAnnotMenu_Lcom_lormevik_annotui_UIAnnotMenu_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Lormevik.Annotui.UIAnnotMenu p0 = Java.Lang.Object.GetObject<global::Com.Lormevik.Annotui.UIAnnotMenu>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SetAnnotMenu(p0);
        }
        
        /// <summary>
        /// A null menu is passed as a null reference; the wrapper is kept alive in finally until
        /// the call returns.
        /// </summary>
        [Register("setAnnotMenu", "(Lcom/lormevik/annotui/UIAnnotMenu;)V", "GetSetAnnotMenu_Lcom_lormevik_annotui_UIAnnotMenu_Handler")]
        public virtual unsafe void SetAnnotMenu(global::Com.Lormevik.Annotui.UIAnnotMenu p0)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setAnnotMenu.(Lcom/lormevik/annotui/UIAnnotMenu;)V", this, __args);
            }
            finally
            {
                global::System.GC.KeepAlive(p0);
            }
        }

        static Delegate cb_setAnnotMenu_Lcom_lormevik_annotui_UIAnnotMenu_;
        
        static Delegate GetSetAnnotMenu_Lcom_lormevik_annotui_UIAnnotMenu_Handler()
        {
            if (cb_setAnnotMenu_Lcom_lormevik_annotui_UIAnnotMenu_ == null)
                cb_setAnnotMenu_Lcom_lormevik_annotui_UIAnnotMenu_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V) n_SetAnnotMenu_Lcom_lormevik_annotui_UIAnnotMenu_);
            return cb_setAnnotMenu_Lcom_lormevik_annotui_UIAnnotMenu_;
        }

        /// <summary>
        /// The JNI boolean arrives already converted to a C# bool by the _JniMarshal_PPZ_V delegate
        /// type.
        /// </summary>
        static void n_SetReadOnly_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetReadOnly(p0);
        }
        
        [Register("setReadOnly", "(Z)V", "GetSetReadOnly_ZHandler")]
        public virtual unsafe void SetReadOnly(bool p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setReadOnly.(Z)V", this, __args);
        }

        static Delegate cb_setReadOnly_Z;
        
        static Delegate GetSetReadOnly_ZHandler()
        {
            if (cb_setReadOnly_Z == null)
                cb_setReadOnly_Z = JNINativeWrapper.CreateDelegate((_JniMarshal_PPZ_V) n_SetReadOnly_Z);
            return cb_setReadOnly_Z;
        }

        /// <summary>
        /// Copies the incoming Java float[] into a new managed array, passes it to the managed
        /// ToPDFRect, and turns the result into a new Java array. The managed copy is then written
        /// back into Java's array, so in-place edits by an override reach the Java caller: if the
        /// override sets p0[0] to 5, Java sees 5 in its own array afterwards. When p0 is null the
        /// write-back is skipped.
        /// </summary>
        static IntPtr n_ToPDFRect_arrayF(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            GLView __this = Java.Lang.Object.GetObject<GLView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            float[] p0 = (float[]) JNIEnv.GetArray(native_p0, JniHandleOwnership.DoNotTransfer, typeof(float));
            // NewArray builds a fresh Java array from the managed result and returns it as a local
            // reference for Java to own.
            var __ret = JNIEnv.NewArray(__this.ToPDFRect(p0));
            if (p0 != null)
                JNIEnv.CopyArray(p0, native_p0);
            return __ret;
        }
        
        [Register("toPDFRect", "([F)[F", "GetToPDFRect_arrayFHandler")]
        public virtual unsafe float[] ToPDFRect(float[] p0)
        {
            // The managed array is copied into a new Java float[] rather than shared, so the two
            // copies must be synced by hand after the call.
            IntPtr native_p0 = JNIEnv.NewArray(p0);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_p0);
                JniObjectReference __result = _members.InstanceMethods.InvokeVirtualObjectMethod("toPDFRect.([F)[F", this, __args);
                // The Java result is copied into a new managed float[], and TransferLocalRef
                // releases its local reference; the caller gets a separate array, not a view of
                // Java's.
                return (float[]) JNIEnv.GetArray(__result.Handle, JniHandleOwnership.TransferLocalRef, typeof(float));
            }
            finally
            {
                // Runs even when the call throws. Java may have written into the array it
                // received, so its contents are copied back into p0 before the local reference is
                // deleted. For example, with p0 = {0, 0, 100, 50}, any values Java leaves in its
                // copy end up in p0, apart from the separate returned array. The null guard skips
                // both steps when p0 is null.
                if (p0 != null)
                {
                    JNIEnv.CopyArray(native_p0, p0);
                    JNIEnv.DeleteLocalRef(native_p0);
                }
                
                global::System.GC.KeepAlive(p0);
            }
        }

        static Delegate cb_toPDFRect_arrayF;
        
        static Delegate GetToPDFRect_arrayFHandler()
        {
            if (cb_toPDFRect_arrayF == null)
                cb_toPDFRect_arrayF = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_L) n_ToPDFRect_arrayF);
            return cb_toPDFRect_arrayF;
        }
    }
}
