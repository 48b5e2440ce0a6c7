/*
 * Exposes a Java layout view (a RelativeLayout that also implements ILayoutView) to managed code,
 * and forwards each call across JNI to the Java object behind the instance. Every exposed method
 * packs its arguments into a stack-allocated JNI argument array. It then invokes the Java method
 * through the shared static _members table, keyed by a "name.signature" string. Most methods are
 * virtual and come with a cached callback delegate and a static n_ marshalling method, so Java
 * calls reach managed overrides in subclasses. PDFFind, PDFFindStart and PDFGetPos are the only
 * non-virtual ones and have no callback path. Managed objects passed in are kept alive until the
 * Java call returns, and temporary Java strings and arrays made for a call are released in finally
 * blocks.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;


namespace Com.Lormevik.Reader {
	/// <summary>
	/// DoNotGenerateAcw=true means the Java class com/lormevik/reader/PDFGLLayoutView already
	/// exists on the Java side, so no Java wrapper class is produced for this type; the name ties
	/// this managed type to that class when the runtime looks up peers.
	/// </summary>
	[global::Android.Runtime.Register ("com/lormevik/reader/PDFGLLayoutView", DoNotGenerateAcw=true)]
	public class PDFGLLayoutView : global::Android.Widget.RelativeLayout, global::Com.Lormevik.View.ILayoutView {

		/// <summary>
		/// JNI class handle of the Java class, read from the peer type held by _members; the
		/// reference belongs to that table, so callers must not delete it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base Java.Lang.Object machinery this class's own member table, so instance
		/// calls resolve against com/lormevik/reader/PDFGLLayoutView rather than against
		/// RelativeLayout.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the Java class that declares these members, taken from the same _members table
		/// as class_ref.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports the managed type that declares these members, letting the base code tell a
		/// direct instance from one of a managed subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java instance that already exists; transfer says whether
		/// this wrapper takes ownership of javaReference or only borrows it.
		/// </summary>
		protected PDFGLLayoutView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Static member table for the Java class; every constructor and method below looks up its
		/// JNI method ID here by name and signature and relies on the table caching it. It is
		/// initialised once with the class, before any instance call can run.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/reader/PDFGLLayoutView", typeof (PDFGLLayoutView));
		/// <summary>
		/// Builds a new Java instance with its one-argument Context constructor; the base call
		/// passes IntPtr.Zero, so no Java object exists yet when the body starts.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe PDFGLLayoutView (global::Android.Content.Context p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the Java object was already created, for example when Java
			// constructed it and the runtime bound this managed peer during that construction;
			// making a second Java object would orphan the first, so the constructor stops here.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// One slot for the Context; a null Context is passed as a null Java reference
				// (IntPtr.Zero).
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// Passing GetType() makes the runtime allocate the Java class that matches the
				// runtime type, so a managed subclass gets its own Java class rather than the base
				// one.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", GetType (), __args);
				// Takes ownership of the new local reference before the Java constructor runs, so
				// calls back into managed code during construction already resolve to this
				// instance.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor with the same signature and arguments used to allocate
				// the object.
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			} finally {
				// Keeps the Context from being collected while Java still uses its handle in the
				// call above.
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Two-argument form matching Android's (Context, AttributeSet) view constructor used when
		/// inflating from layout XML; either argument may be null and becomes a null Java
		/// reference.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe PDFGLLayoutView (global::Android.Content.Context? p0, global::Android.Util.IAttributeSet? p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same early return as the Context-only constructor: an already-bound handle means the
			// Java object exists.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Two slots in Java parameter order: Context first, then AttributeSet.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// Allocates the Java object for the runtime type, the same way as the one-argument
				// constructor but with the two-argument signature.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
			} finally {
				// Both arguments stay reachable until the Java constructor has returned.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Cached callback delegate for BundleRestorePos; null until its handler is first
		/// requested, then reused for later registrations.
		/// </summary>
		static Delegate cb_BundleRestorePos_Landroid_os_Bundle_;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute below as the connector; the runtime calls it when a
		/// managed subclass overrides BundleRestorePos, and JNINativeWrapper.CreateDelegate wraps
		/// n_BundleRestorePos so managed exceptions are marshalled back to the Java side.
		/// </summary>
		static Delegate GetBundleRestorePos_Landroid_os_Bundle_Handler ()
		{
			if (cb_BundleRestorePos_Landroid_os_Bundle_ == null)
				cb_BundleRestorePos_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_BundleRestorePos_Landroid_os_Bundle_);
			return cb_BundleRestorePos_Landroid_os_Bundle_;
		}

		/// <summary>
		/// Entry point for Java calling into an override; both references are owned by the JNI
		/// caller, hence DoNotTransfer. If Java passes a null Bundle, p0 is null despite the
		/// null-forgiving operator.
		/// </summary>
		static void n_BundleRestorePos_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			// Calls through the virtual method so the managed override, not this binding, handles
			// the call.
			__this.BundleRestorePos (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Passes a Bundle to the Java BundleRestorePos; a null Bundle reaches Java as null.
		/// </summary>
		[global::Android.Runtime.Register ("BundleRestorePos", "(Landroid/os/Bundle;)V", "GetBundleRestorePos_Landroid_os_Bundle_Handler")]
		public virtual unsafe void BundleRestorePos (global::Android.OS.Bundle? p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// For an instance whose type is exactly this class, InvokeVirtualVoidMethod
				// dispatches virtually; for a managed subclass it calls the Java implementation
				// directly, so an override that calls base does not loop back into itself.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("BundleRestorePos.(Landroid/os/Bundle;)V", this, __args);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cached callback delegate for BundleSavePos, filled on first request by the handler
		/// below.
		/// </summary>
		static Delegate cb_BundleSavePos_Landroid_os_Bundle_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for managed overrides of BundleSavePos; same lazy create-and-cache pattern as
		/// the BundleRestorePos handler.
		/// </summary>
		static Delegate GetBundleSavePos_Landroid_os_Bundle_Handler ()
		{
			if (cb_BundleSavePos_Landroid_os_Bundle_ == null)
				cb_BundleSavePos_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_BundleSavePos_Landroid_os_Bundle_);
			return cb_BundleSavePos_Landroid_os_Bundle_;
		}

		/// <summary>
		/// Unwraps the Java view and Bundle without taking ownership, then calls the virtual
		/// BundleSavePos.
		/// </summary>
		static void n_BundleSavePos_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.BundleSavePos (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same marshalling as BundleRestorePos: one object argument, void result, and the Bundle
		/// kept alive until Java returns.
		/// </summary>
		[global::Android.Runtime.Register ("BundleSavePos", "(Landroid/os/Bundle;)V", "GetBundleSavePos_Landroid_os_Bundle_Handler")]
		public virtual unsafe void BundleSavePos (global::Android.OS.Bundle? p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("BundleSavePos.(Landroid/os/Bundle;)V", this, __args);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cached callback delegate for GetScreenX.
		/// </summary>
		static Delegate cb_GetScreenX_FI;
#pragma warning disable 0169
		static Delegate GetGetScreenX_FIHandler ()
		{
			if (cb_GetScreenX_FI == null)
				cb_GetScreenX_FI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFI_I) n_GetScreenX_FI);
			return cb_GetScreenX_FI;
		}

		/// <summary>
		/// Primitive arguments and results cross JNI by value, so only the view reference needs
		/// converting.
		/// </summary>
		static int n_GetScreenX_FI (IntPtr jnienv, IntPtr native__this, float p0, int p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			int __ret = __this.GetScreenX (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Signature "(FI)I" reads as a float then an int, returning an int; with no references to
		/// release, no try/finally is needed.
		/// </summary>
		[global::Android.Runtime.Register ("GetScreenX", "(FI)I", "GetGetScreenX_FIHandler")]
		public virtual unsafe int GetScreenX (float p0, int p1)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			// The int returned by Java is passed straight back to the caller.
			return _members.InstanceMethods.InvokeVirtualInt32Method ("GetScreenX.(FI)I", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for GetScreenY.
		/// </summary>
		static Delegate cb_GetScreenY_FI;
#pragma warning disable 0169
		static Delegate GetGetScreenY_FIHandler ()
		{
			if (cb_GetScreenY_FI == null)
				cb_GetScreenY_FI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFI_I) n_GetScreenY_FI);
			return cb_GetScreenY_FI;
		}

		/// <summary>
		/// Mirrors n_GetScreenX: converts the view reference and forwards the float and int
		/// unchanged.
		/// </summary>
		static int n_GetScreenY_FI (IntPtr jnienv, IntPtr native__this, float p0, int p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			int __ret = __this.GetScreenY (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Same "(FI)I" shape as GetScreenX but bound to the Java GetScreenY method.
		/// </summary>
		[global::Android.Runtime.Register ("GetScreenY", "(FI)I", "GetGetScreenY_FIHandler")]
		public virtual unsafe int GetScreenY (float p0, int p1)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			return _members.InstanceMethods.InvokeVirtualInt32Method ("GetScreenY.(FI)I", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFAddAnnotRect.
		/// </summary>
		static Delegate cb_PDFAddAnnotRect_FFFFI;
#pragma warning disable 0169
		static Delegate GetPDFAddAnnotRect_FFFFIHandler ()
		{
			if (cb_PDFAddAnnotRect_FFFFI == null)
				cb_PDFAddAnnotRect_FFFFI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFFFFI_V) n_PDFAddAnnotRect_FFFFI);
			return cb_PDFAddAnnotRect_FFFFI;
		}

		/// <summary>
		/// Forwards the four floats and the int in the order Java supplied them.
		/// </summary>
		static void n_PDFAddAnnotRect_FFFFI (IntPtr jnienv, IntPtr native__this, float p0, float p1, float p2, float p3, int p4)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFAddAnnotRect (p0, p1, p2, p3, p4);
		}
#pragma warning restore 0169

		/// <summary>
		/// Signature "(FFFFI)V" means four floats then an int, returning nothing; the five slots
		/// below must stay in that order or Java receives shifted values.
		/// </summary>
		[global::Android.Runtime.Register ("PDFAddAnnotRect", "(FFFFI)V", "GetPDFAddAnnotRect_FFFFIHandler")]
		public virtual unsafe void PDFAddAnnotRect (float p0, float p1, float p2, float p3, int p4)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [5];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			__args [2] = new JniArgumentValue (p2);
			__args [3] = new JniArgumentValue (p3);
			__args [4] = new JniArgumentValue (p4);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFAddAnnotRect.(FFFFI)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFCanSave.
		/// </summary>
		static Delegate cb_PDFCanSave;
#pragma warning disable 0169
		static Delegate GetPDFCanSaveHandler ()
		{
			if (cb_PDFCanSave == null)
				cb_PDFCanSave = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_PDFCanSave);
			return cb_PDFCanSave;
		}

		/// <summary>
		/// A managed override's bool is returned to Java as a JNI boolean.
		/// </summary>
		static bool n_PDFCanSave (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.PDFCanSave ();
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Signature "()Z": no arguments and a boolean result.
		/// </summary>
		[global::Android.Runtime.Register ("PDFCanSave", "()Z", "GetPDFCanSaveHandler")]
		public virtual unsafe bool PDFCanSave ()
		{
			// No parameters, so the argument pointer is null.
			return _members.InstanceMethods.InvokeVirtualBooleanMethod ("PDFCanSave.()Z", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFCancelAnnot.
		/// </summary>
		static Delegate cb_PDFCancelAnnot;
#pragma warning disable 0169
		static Delegate GetPDFCancelAnnotHandler ()
		{
			if (cb_PDFCancelAnnot == null)
				cb_PDFCancelAnnot = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFCancelAnnot);
			return cb_PDFCancelAnnot;
		}

		static void n_PDFCancelAnnot (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFCancelAnnot ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFCancelAnnot.
		/// </summary>
		[global::Android.Runtime.Register ("PDFCancelAnnot", "()V", "GetPDFCancelAnnotHandler")]
		public virtual unsafe void PDFCancelAnnot ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFCancelAnnot.()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFClose.
		/// </summary>
		static Delegate cb_PDFClose;
#pragma warning disable 0169
		static Delegate GetPDFCloseHandler ()
		{
			if (cb_PDFClose == null)
				cb_PDFClose = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFClose);
			return cb_PDFClose;
		}

		static void n_PDFClose (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFClose ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFClose.
		/// </summary>
		[global::Android.Runtime.Register ("PDFClose", "()V", "GetPDFCloseHandler")]
		public virtual unsafe void PDFClose ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFClose.()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFEditAnnot.
		/// </summary>
		static Delegate cb_PDFEditAnnot;
#pragma warning disable 0169
		static Delegate GetPDFEditAnnotHandler ()
		{
			if (cb_PDFEditAnnot == null)
				cb_PDFEditAnnot = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFEditAnnot);
			return cb_PDFEditAnnot;
		}

		static void n_PDFEditAnnot (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFEditAnnot ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFEditAnnot.
		/// </summary>
		[global::Android.Runtime.Register ("PDFEditAnnot", "()V", "GetPDFEditAnnotHandler")]
		public virtual unsafe void PDFEditAnnot ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFEditAnnot.()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFEndAnnot.
		/// </summary>
		static Delegate cb_PDFEndAnnot;
#pragma warning disable 0169
		static Delegate GetPDFEndAnnotHandler ()
		{
			if (cb_PDFEndAnnot == null)
				cb_PDFEndAnnot = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFEndAnnot);
			return cb_PDFEndAnnot;
		}

		static void n_PDFEndAnnot (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFEndAnnot ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFEndAnnot.
		/// </summary>
		[global::Android.Runtime.Register ("PDFEndAnnot", "()V", "GetPDFEndAnnotHandler")]
		public virtual unsafe void PDFEndAnnot ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFEndAnnot.()V", this, null);
		}

		/// <summary>
		/// Non-virtual: the empty connector gives Java no route into managed code, and the call
		/// always reaches the Java implementation, even for a subclass instance.
		/// </summary>
		[global::Android.Runtime.Register ("PDFFind", "(I)V", "")]
		public unsafe void PDFFind (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// Nonvirtual invocation runs the Java method declared by this class regardless of any
			// override on the Java side.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("PDFFind.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFFindEnd.
		/// </summary>
		static Delegate cb_PDFFindEnd;
#pragma warning disable 0169
		static Delegate GetPDFFindEndHandler ()
		{
			if (cb_PDFFindEnd == null)
				cb_PDFFindEnd = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFFindEnd);
			return cb_PDFFindEnd;
		}

		static void n_PDFFindEnd (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFFindEnd ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Virtual, unlike PDFFind and PDFFindStart, so a managed override can intercept it.
		/// </summary>
		[global::Android.Runtime.Register ("PDFFindEnd", "()V", "GetPDFFindEndHandler")]
		public virtual unsafe void PDFFindEnd ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFFindEnd.()V", this, null);
		}

		/// <summary>
		/// Non-virtual; signature "(Ljava/lang/String;ZZ)V" takes a Java string and two booleans.
		/// </summary>
		[global::Android.Runtime.Register ("PDFFindStart", "(Ljava/lang/String;ZZ)V", "")]
		public unsafe void PDFFindStart (string? p0, bool p1, bool p2)
		{
			// Creates a local-reference Java string from p0; a null p0 gives a null reference.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("PDFFindStart.(Ljava/lang/String;ZZ)V", this, __args);
			} finally {
				// Releases the temporary string even if the Java call throws, so repeated searches
				// do not pile up local references.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Cached callback delegate for PDFGetCurrPage.
		/// </summary>
		static Delegate cb_PDFGetCurrPage;
#pragma warning disable 0169
		static Delegate GetPDFGetCurrPageHandler ()
		{
			if (cb_PDFGetCurrPage == null)
				cb_PDFGetCurrPage = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_PDFGetCurrPage);
			return cb_PDFGetCurrPage;
		}

		static int n_PDFGetCurrPage (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			int __ret = __this.PDFGetCurrPage ();
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Signature "()I": no arguments and an int result.
		/// </summary>
		[global::Android.Runtime.Register ("PDFGetCurrPage", "()I", "GetPDFGetCurrPageHandler")]
		public virtual unsafe int PDFGetCurrPage ()
		{
			return _members.InstanceMethods.InvokeVirtualInt32Method ("PDFGetCurrPage.()I", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFGetDoc.
		/// </summary>
		static Delegate cb_PDFGetDoc;
#pragma warning disable 0169
		static Delegate GetPDFGetDocHandler ()
		{
			if (cb_PDFGetDoc == null)
				cb_PDFGetDoc = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_PDFGetDoc);
			return cb_PDFGetDoc;
		}

		static IntPtr n_PDFGetDoc (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// ToLocalJniHandle hands Java a new local reference to the document a managed override
			// returns; a null document becomes a null reference.
			return JNIEnv.ToLocalJniHandle (__this.PDFGetDoc ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Returns the view's Document wrapper.
		/// </summary>
		[global::Android.Runtime.Register ("PDFGetDoc", "()Lcom/lormevik/pdf/Document;", "GetPDFGetDocHandler")]
		public virtual unsafe global::Com.Lormevik.Pdf.Document PDFGetDoc ()
		{
			// TransferLocalRef lets GetObject take over and release the returned local reference;
			// the null-forgiving operator assumes Java does not return null.
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document> (_members.InstanceMethods.InvokeVirtualObjectMethod ("PDFGetDoc.()Lcom/lormevik/pdf/Document;", this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Non-virtual; the "$" in GLLayout$PDFPos names the nested Java class, bound here as
		/// GLLayout.PDFPos.
		/// </summary>
		[global::Android.Runtime.Register ("PDFGetPos", "(II)Lcom/lormevik/view/GLLayout$PDFPos;", "")]
		public unsafe global::Com.Lormevik.View.GLLayout.PDFPos? PDFGetPos (int p0, int p1)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			// Unlike PDFGetDoc, the result is nullable, so a null from Java reaches the caller as
			// null.
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.PDFPos> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("PDFGetPos.(II)Lcom/lormevik/view/GLLayout$PDFPos;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached callback delegate for PDFGotoPage.
		/// </summary>
		static Delegate cb_PDFGotoPage_I;
#pragma warning disable 0169
		static Delegate GetPDFGotoPage_IHandler ()
		{
			if (cb_PDFGotoPage_I == null)
				cb_PDFGotoPage_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFGotoPage_I);
			return cb_PDFGotoPage_I;
		}

		static void n_PDFGotoPage_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFGotoPage (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Signature "(I)V": a single int and no result.
		/// </summary>
		[global::Android.Runtime.Register ("PDFGotoPage", "(I)V", "GetPDFGotoPage_IHandler")]
		public virtual unsafe void PDFGotoPage (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFGotoPage.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFOpen, created on first request by the handler below.
		/// </summary>
		static Delegate cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_;
#pragma warning disable 0169
		static Delegate GetPDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Handler ()
		{
			if (cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_ == null)
				cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_);
			return cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_;
		}

		/// <summary>
		/// Converts both references without taking ownership; the listener is resolved through its
		/// interface type ILayoutViewPDFLayoutListener.
		/// </summary>
		static void n_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			var p1 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFOpen (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// The descriptor encodes both parameter classes, including the nested listener interface
		/// ILayoutView$PDFLayoutListener.
		/// </summary>
		[global::Android.Runtime.Register ("PDFOpen", "(Lcom/lormevik/pdf/Document;Lcom/lormevik/view/ILayoutView$PDFLayoutListener;)V", "GetPDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Handler")]
		public virtual unsafe void PDFOpen (global::Com.Lormevik.Pdf.Document? p0, global::Com.Lormevik.View.ILayoutViewPDFLayoutListener? p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Either argument may be null and reaches Java as a null reference.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFOpen.(Lcom/lormevik/pdf/Document;Lcom/lormevik/view/ILayoutView$PDFLayoutListener;)V", this, __args);
			} finally {
				// Both wrappers stay reachable until the Java call returns, so their handles
				// remain valid during it.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Cached callback delegate for PDFPerformAnnot.
		/// </summary>
		static Delegate cb_PDFPerformAnnot;
#pragma warning disable 0169
		static Delegate GetPDFPerformAnnotHandler ()
		{
			if (cb_PDFPerformAnnot == null)
				cb_PDFPerformAnnot = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFPerformAnnot);
			return cb_PDFPerformAnnot;
		}

		static void n_PDFPerformAnnot (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFPerformAnnot ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFPerformAnnot.
		/// </summary>
		[global::Android.Runtime.Register ("PDFPerformAnnot", "()V", "GetPDFPerformAnnotHandler")]
		public virtual unsafe void PDFPerformAnnot ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFPerformAnnot.()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFRedo.
		/// </summary>
		static Delegate cb_PDFRedo;
#pragma warning disable 0169
		static Delegate GetPDFRedoHandler ()
		{
			if (cb_PDFRedo == null)
				cb_PDFRedo = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFRedo);
			return cb_PDFRedo;
		}

		static void n_PDFRedo (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFRedo ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFRedo.
		/// </summary>
		[global::Android.Runtime.Register ("PDFRedo", "()V", "GetPDFRedoHandler")]
		public virtual unsafe void PDFRedo ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFRedo.()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFRemoveAnnot.
		/// </summary>
		static Delegate cb_PDFRemoveAnnot;
#pragma warning disable 0169
		static Delegate GetPDFRemoveAnnotHandler ()
		{
			if (cb_PDFRemoveAnnot == null)
				cb_PDFRemoveAnnot = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFRemoveAnnot);
			return cb_PDFRemoveAnnot;
		}

		static void n_PDFRemoveAnnot (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFRemoveAnnot ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFRemoveAnnot.
		/// </summary>
		[global::Android.Runtime.Register ("PDFRemoveAnnot", "()V", "GetPDFRemoveAnnotHandler")]
		public virtual unsafe void PDFRemoveAnnot ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFRemoveAnnot.()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFRestoreView.
		/// </summary>
		static Delegate cb_PDFRestoreView;
#pragma warning disable 0169
		static Delegate GetPDFRestoreViewHandler ()
		{
			if (cb_PDFRestoreView == null)
				cb_PDFRestoreView = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFRestoreView);
			return cb_PDFRestoreView;
		}

		static void n_PDFRestoreView (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFRestoreView ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFRestoreView.
		/// </summary>
		[global::Android.Runtime.Register ("PDFRestoreView", "()V", "GetPDFRestoreViewHandler")]
		public virtual unsafe void PDFRestoreView ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFRestoreView.()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFSave.
		/// </summary>
		static Delegate cb_PDFSave;
#pragma warning disable 0169
		static Delegate GetPDFSaveHandler ()
		{
			if (cb_PDFSave == null)
				cb_PDFSave = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_PDFSave);
			return cb_PDFSave;
		}

		static bool n_PDFSave (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.PDFSave ();
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Signature "()Z", the same shape as PDFCanSave, but bound to the Java PDFSave method.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSave", "()Z", "GetPDFSaveHandler")]
		public virtual unsafe bool PDFSave ()
		{
			return _members.InstanceMethods.InvokeVirtualBooleanMethod ("PDFSave.()Z", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFSaveView.
		/// </summary>
		static Delegate cb_PDFSaveView;
#pragma warning disable 0169
		static Delegate GetPDFSaveViewHandler ()
		{
			if (cb_PDFSaveView == null)
				cb_PDFSaveView = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFSaveView);
			return cb_PDFSaveView;
		}

		static void n_PDFSaveView (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSaveView ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFSaveView.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSaveView", "()V", "GetPDFSaveViewHandler")]
		public virtual unsafe void PDFSaveView ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSaveView.()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFScrolltoPage.
		/// </summary>
		static Delegate cb_PDFScrolltoPage_I;
#pragma warning disable 0169
		static Delegate GetPDFScrolltoPage_IHandler ()
		{
			if (cb_PDFScrolltoPage_I == null)
				cb_PDFScrolltoPage_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFScrolltoPage_I);
			return cb_PDFScrolltoPage_I;
		}

		static void n_PDFScrolltoPage_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFScrolltoPage (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same "(I)V" shape as PDFGotoPage but bound to a separate Java method.
		/// </summary>
		[global::Android.Runtime.Register ("PDFScrolltoPage", "(I)V", "GetPDFScrolltoPage_IHandler")]
		public virtual unsafe void PDFScrolltoPage (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFScrolltoPage.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetAttachment.
		/// </summary>
		static Delegate cb_PDFSetAttachment_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetPDFSetAttachment_Ljava_lang_String_Handler ()
		{
			if (cb_PDFSetAttachment_Ljava_lang_String_ == null)
				cb_PDFSetAttachment_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_PDFSetAttachment_Ljava_lang_String_);
			return cb_PDFSetAttachment_Ljava_lang_String_;
		}

		static bool n_PDFSetAttachment_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Copies the Java string into a managed string without releasing the caller's
			// reference; a null Java string gives null.
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.PDFSetAttachment (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Signature "(Ljava/lang/String;)Z": one string in, a boolean out.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetAttachment", "(Ljava/lang/String;)Z", "GetPDFSetAttachment_Ljava_lang_String_Handler")]
		public virtual unsafe bool PDFSetAttachment (string? p0)
		{
			// A temporary Java string is created for the call and deleted in finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// Returning from inside try still runs the finally, so the string reference is
				// freed before the result reaches the caller.
				return _members.InstanceMethods.InvokeVirtualBooleanMethod ("PDFSetAttachment.(Ljava/lang/String;)Z", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Cached callback delegate for PDFSetBGColor.
		/// </summary>
		static Delegate cb_PDFSetBGColor_I;
#pragma warning disable 0169
		static Delegate GetPDFSetBGColor_IHandler ()
		{
			if (cb_PDFSetBGColor_I == null)
				cb_PDFSetBGColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetBGColor_I);
			return cb_PDFSetBGColor_I;
		}

		static void n_PDFSetBGColor_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetBGColor (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// The int is passed to Java unchanged.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetBGColor", "(I)V", "GetPDFSetBGColor_IHandler")]
		public virtual unsafe void PDFSetBGColor (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetBGColor.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetEditbox.
		/// </summary>
		static Delegate cb_PDFSetEditbox_I;
#pragma warning disable 0169
		static Delegate GetPDFSetEditbox_IHandler ()
		{
			if (cb_PDFSetEditbox_I == null)
				cb_PDFSetEditbox_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetEditbox_I);
			return cb_PDFSetEditbox_I;
		}

		static void n_PDFSetEditbox_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetEditbox (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Single-int "(I)V" call to the Java PDFSetEditbox.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetEditbox", "(I)V", "GetPDFSetEditbox_IHandler")]
		public virtual unsafe void PDFSetEditbox (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetEditbox.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetEllipse.
		/// </summary>
		static Delegate cb_PDFSetEllipse_I;
#pragma warning disable 0169
		static Delegate GetPDFSetEllipse_IHandler ()
		{
			if (cb_PDFSetEllipse_I == null)
				cb_PDFSetEllipse_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetEllipse_I);
			return cb_PDFSetEllipse_I;
		}

		static void n_PDFSetEllipse_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetEllipse (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Single-int "(I)V" call to the Java PDFSetEllipse.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetEllipse", "(I)V", "GetPDFSetEllipse_IHandler")]
		public virtual unsafe void PDFSetEllipse (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetEllipse.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetInk.
		/// </summary>
		static Delegate cb_PDFSetInk_I;
#pragma warning disable 0169
		static Delegate GetPDFSetInk_IHandler ()
		{
			if (cb_PDFSetInk_I == null)
				cb_PDFSetInk_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetInk_I);
			return cb_PDFSetInk_I;
		}

		static void n_PDFSetInk_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetInk (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Single-int "(I)V" call to the Java PDFSetInk.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetInk", "(I)V", "GetPDFSetInk_IHandler")]
		public virtual unsafe void PDFSetInk (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetInk.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetLine.
		/// </summary>
		static Delegate cb_PDFSetLine_I;
#pragma warning disable 0169
		static Delegate GetPDFSetLine_IHandler ()
		{
			if (cb_PDFSetLine_I == null)
				cb_PDFSetLine_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetLine_I);
			return cb_PDFSetLine_I;
		}

		static void n_PDFSetLine_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetLine (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Single-int "(I)V" call to the Java PDFSetLine.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetLine", "(I)V", "GetPDFSetLine_IHandler")]
		public virtual unsafe void PDFSetLine (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetLine.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetNote.
		/// </summary>
		static Delegate cb_PDFSetNote_I;
#pragma warning disable 0169
		static Delegate GetPDFSetNote_IHandler ()
		{
			if (cb_PDFSetNote_I == null)
				cb_PDFSetNote_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetNote_I);
			return cb_PDFSetNote_I;
		}

		static void n_PDFSetNote_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetNote (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Single-int "(I)V" call to the Java PDFSetNote.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetNote", "(I)V", "GetPDFSetNote_IHandler")]
		public virtual unsafe void PDFSetNote (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetNote.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetPolygon.
		/// </summary>
		static Delegate cb_PDFSetPolygon_I;
#pragma warning disable 0169
		static Delegate GetPDFSetPolygon_IHandler ()
		{
			if (cb_PDFSetPolygon_I == null)
				cb_PDFSetPolygon_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetPolygon_I);
			return cb_PDFSetPolygon_I;
		}

		static void n_PDFSetPolygon_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetPolygon (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Single-int "(I)V" call to the Java PDFSetPolygon.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetPolygon", "(I)V", "GetPDFSetPolygon_IHandler")]
		public virtual unsafe void PDFSetPolygon (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetPolygon.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetPolyline.
		/// </summary>
		static Delegate cb_PDFSetPolyline_I;
#pragma warning disable 0169
		static Delegate GetPDFSetPolyline_IHandler ()
		{
			if (cb_PDFSetPolyline_I == null)
				cb_PDFSetPolyline_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetPolyline_I);
			return cb_PDFSetPolyline_I;
		}

		static void n_PDFSetPolyline_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetPolyline (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Single-int "(I)V" call to the Java PDFSetPolyline.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetPolyline", "(I)V", "GetPDFSetPolyline_IHandler")]
		public virtual unsafe void PDFSetPolyline (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetPolyline.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetRect.
		/// </summary>
		static Delegate cb_PDFSetRect_I;
#pragma warning disable 0169
		static Delegate GetPDFSetRect_IHandler ()
		{
			if (cb_PDFSetRect_I == null)
				cb_PDFSetRect_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetRect_I);
			return cb_PDFSetRect_I;
		}

		static void n_PDFSetRect_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetRect (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Single-int "(I)V" call to the Java PDFSetRect.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetRect", "(I)V", "GetPDFSetRect_IHandler")]
		public virtual unsafe void PDFSetRect (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetRect.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetSelMarkup; its marshal type returns a boolean, unlike
		/// the void (I)V setters around it.
		/// </summary>
		static Delegate cb_PDFSetSelMarkup_I;
#pragma warning disable 0169
		static Delegate GetPDFSetSelMarkup_IHandler ()
		{
			if (cb_PDFSetSelMarkup_I == null)
				cb_PDFSetSelMarkup_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_Z) n_PDFSetSelMarkup_I);
			return cb_PDFSetSelMarkup_I;
		}

		static bool n_PDFSetSelMarkup_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.PDFSetSelMarkup (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Signature "(I)Z": one int in and a boolean result, unlike the other single-int setters.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetSelMarkup", "(I)Z", "GetPDFSetSelMarkup_IHandler")]
		public virtual unsafe bool PDFSetSelMarkup (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.InstanceMethods.InvokeVirtualBooleanMethod ("PDFSetSelMarkup.(I)Z", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetSelect.
		/// </summary>
		static Delegate cb_PDFSetSelect;
#pragma warning disable 0169
		static Delegate GetPDFSetSelectHandler ()
		{
			if (cb_PDFSetSelect == null)
				cb_PDFSetSelect = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFSetSelect);
			return cb_PDFSetSelect;
		}

		static void n_PDFSetSelect (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetSelect ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFSetSelect.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetSelect", "()V", "GetPDFSetSelectHandler")]
		public virtual unsafe void PDFSetSelect ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetSelect.()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetStamp.
		/// </summary>
		static Delegate cb_PDFSetStamp_I;
#pragma warning disable 0169
		static Delegate GetPDFSetStamp_IHandler ()
		{
			if (cb_PDFSetStamp_I == null)
				cb_PDFSetStamp_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetStamp_I);
			return cb_PDFSetStamp_I;
		}

		static void n_PDFSetStamp_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetStamp (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Single-int "(I)V" call to the Java PDFSetStamp.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetStamp", "(I)V", "GetPDFSetStamp_IHandler")]
		public virtual unsafe void PDFSetStamp (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetStamp.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFSetView.
		/// </summary>
		static Delegate cb_PDFSetView_I;
#pragma warning disable 0169
		static Delegate GetPDFSetView_IHandler ()
		{
			if (cb_PDFSetView_I == null)
				cb_PDFSetView_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetView_I);
			return cb_PDFSetView_I;
		}

		static void n_PDFSetView_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetView (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Single-int "(I)V" call to the Java PDFSetView.
		/// </summary>
		[global::Android.Runtime.Register ("PDFSetView", "(I)V", "GetPDFSetView_IHandler")]
		public virtual unsafe void PDFSetView (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFSetView.(I)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for PDFUndo.
		/// </summary>
		static Delegate cb_PDFUndo;
#pragma warning disable 0169
		static Delegate GetPDFUndoHandler ()
		{
			if (cb_PDFUndo == null)
				cb_PDFUndo = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFUndo);
			return cb_PDFUndo;
		}

		static void n_PDFUndo (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFUndo ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFUndo.
		/// </summary>
		[global::Android.Runtime.Register ("PDFUndo", "()V", "GetPDFUndoHandler")]
		public virtual unsafe void PDFUndo ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFUndo.()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for PDFUpdateCurrPage.
		/// </summary>
		static Delegate cb_PDFUpdateCurrPage;
#pragma warning disable 0169
		static Delegate GetPDFUpdateCurrPageHandler ()
		{
			if (cb_PDFUpdateCurrPage == null)
				cb_PDFUpdateCurrPage = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFUpdateCurrPage);
			return cb_PDFUpdateCurrPage;
		}

		static void n_PDFUpdateCurrPage (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFUpdateCurrPage ();
		}
#pragma warning restore 0169

		/// <summary>
		/// No-argument void call to the Java PDFUpdateCurrPage.
		/// </summary>
		[global::Android.Runtime.Register ("PDFUpdateCurrPage", "()V", "GetPDFUpdateCurrPageHandler")]
		public virtual unsafe void PDFUpdateCurrPage ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("PDFUpdateCurrPage.()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for the Java setReadOnly method; the field keeps the Java
		/// spelling while the managed method is SetReadOnly.
		/// </summary>
		static Delegate cb_setReadOnly_Z;
#pragma warning disable 0169
		static Delegate GetSetReadOnly_ZHandler ()
		{
			if (cb_setReadOnly_Z == null)
				cb_setReadOnly_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetReadOnly_Z);
			return cb_setReadOnly_Z;
		}

		static void n_SetReadOnly_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetReadOnly (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// The Java method name is lower-case setReadOnly, and the lookup key below must use that
		/// exact spelling and signature "(Z)V".
		/// </summary>
		[global::Android.Runtime.Register ("setReadOnly", "(Z)V", "GetSetReadOnly_ZHandler")]
		public virtual unsafe void SetReadOnly (bool p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("setReadOnly.(Z)V", this, __args);
		}

		/// <summary>
		/// Cached callback delegate for toPDFRect, the only member here that passes an array.
		/// </summary>
		static Delegate cb_toPDFRect_arrayF;
#pragma warning disable 0169
		static Delegate GetToPDFRect_arrayFHandler ()
		{
			if (cb_toPDFRect_arrayF == null)
				cb_toPDFRect_arrayF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_ToPDFRect_arrayF);
			return cb_toPDFRect_arrayF;
		}

		static IntPtr n_ToPDFRect_arrayF (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLLayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Copies the Java float array into a new managed array; a null Java array gives null.
			var p0 = (float[]?) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (float));
			// The managed result is copied into a new Java float array and returned as a local
			// reference; a null result becomes a null reference.
			IntPtr __ret = JNIEnv.NewArray (__this.ToPDFRect (p0));
			// Writes the managed input back into the caller's Java array, so changes an override
			// makes in place are seen by Java; for example, if the override sets p0[0] from 1 to
			// 5, the Java array's first element also becomes 5.
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Signature "([F)[F": takes a float array and returns a float array.
		/// </summary>
		[global::Android.Runtime.Register ("toPDFRect", "([F)[F", "GetToPDFRect_arrayFHandler")]
		public virtual unsafe float[]? ToPDFRect (float[]? p0)
		{
			// Copies the managed input into a fresh Java float array; a null input gives a null
			// reference.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("toPDFRect.([F)[F", this, __args);
				// Copies the returned Java array into a managed array and releases its local
				// reference; a null result from Java gives null.
				return (float[]?) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (float));
			} finally {
				// Only a non-null input has a Java copy; its contents are copied back into p0, so
				// in-place changes made by the Java method reach the caller, and then the
				// temporary Java array is deleted.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				// Keeps the managed input array reachable until the copy-back has finished.
				GC.KeepAlive (p0);
			}
		}

	}
}
