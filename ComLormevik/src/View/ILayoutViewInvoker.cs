/*
 * Lets managed code call a Java object that implements the com/lormevik/view/ILayoutView interface
 * over JNI, and lets Java call back into a managed implementation of the same interface. Each
 * interface method is bridged both ways. A public instance method looks up and caches a JNI method
 * ID against the wrapped object's runtime class, packs its arguments into a stack-allocated JValue
 * array and invokes the Java method. A static n_ callback turns raw JNI handles back into managed
 * objects and forwards them to the managed ILayoutView. The constructor takes a global reference
 * to the object's class, which every method-ID lookup relies on, and Dispose releases it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using Android.Runtime;
using Java.Interop;
using Com.Lormevik.Pdf;
using Android.OS;

namespace Com.Lormevik.View {
	/// <summary>
	/// Binds this type to the Java interface name. DoNotGenerateAcw=true tells the build not to
	/// emit a Java wrapper class for it, because it only wraps Java objects that already exist.
	/// </summary>
	[global::Android.Runtime.Register ("com/lormevik/view/ILayoutView", DoNotGenerateAcw=true)]
	internal class ILayoutViewInvoker : global::Java.Lang.Object, global::Com.Lormevik.View.ILayoutView {
		/// <summary>
		/// Peer metadata shared by every instance and keyed on the interface's JNI name. It
		/// supplies the interface class reference that Validate checks against and the managed type
		/// reported as ThresholdType, which is this invoker type as passed here.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/ILayoutView", typeof (ILayoutViewInvoker));

		/// <summary>
		/// Global reference to the concrete Java class of the wrapped object, not to the interface.
		/// It is taken in the constructor, and all GetMethodID calls resolve against it, so it must
		/// stay valid until Dispose deletes it and sets it back to IntPtr.Zero.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Class reference of the interface itself. It is owned by _members rather than by this
		/// instance, so it is never deleted here, and within this class only Validate reads it.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Hands the shared peer metadata to the Java.Lang.Object base instead of per-instance
		/// data.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the per-instance concrete class taken in the constructor, so the base sees the
		/// implementation's class rather than the interface. It reads IntPtr.Zero once Dispose has
		/// run.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Paired with ThresholdClass. It returns the managed type registered in _members, which is
		/// ILayoutViewInvoker.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed ILayoutView for a raw handle. transfer decides whether the wrapper
		/// takes over the JNI reference, so a caller passing TransferLocalRef must not delete that
		/// reference itself afterwards.
		/// </summary>
		public static  global::Com.Lormevik.View.ILayoutView GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (handle, transfer);
		}

		/// <summary>
		/// Runs as the argument to the base constructor, so the type check happens before the base
		/// constructor receives the handle. A Java object that does not implement the interface
		/// makes construction fail with an InvalidCastException that names the object's actual Java
		/// class and the expected interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.lormevik.view.ILayoutView"));
			return handle;
		}

		/// <summary>
		/// Deletes the class global reference before the base disposal. Resetting the field to zero
		/// afterwards means a repeated Dispose skips the delete instead of freeing the same
		/// reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ILayoutViewInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame. It is promoted to a global reference so that lookups made in later calls can
			// use it. The local reference is then released at once so it does not occupy the local
			// reference table.
			IntPtr local_ref  = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref    = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed calls of BundleRestorePos. Because a static field
		/// holds it, it stays reachable for as long as the type is loaded and is built at most
		/// once.
		/// </summary>
		static Delegate cb_BundleRestorePos_Landroid_os_Bundle_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate on first request from the static n_ method, whose native shape is
		/// two pointers, one object reference and a void result. Every later request returns the
		/// same instance.
		/// </summary>
		static Delegate GetBundleRestorePos_Landroid_os_Bundle_Handler ()
		{
			if (cb_BundleRestorePos_Landroid_os_Bundle_ == null)
				cb_BundleRestorePos_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_BundleRestorePos_Landroid_os_Bundle_);
			return cb_BundleRestorePos_Landroid_os_Bundle_;
		}

		/// <summary>
		/// Entry point when Java invokes BundleRestorePos on a managed implementation. native__this
		/// is resolved to the managed peer, the Bundle handle is wrapped, and the call is
		/// forwarded. DoNotTransfer leaves both incoming references owned by the JNI caller.
		/// </summary>
		static void n_BundleRestorePos_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// The ! only silences the nullable warning and adds no runtime check.
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Bundle is declared nullable here, so a Java null reaches the managed implementation
			// as null.
			global::Android.OS.Bundle? p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.BundleRestorePos (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for this instance, where zero means not yet looked up. Because it is per
		/// instance, each new invoker repeats the lookup once, even for the same Java class.
		/// </summary>
		IntPtr id_BundleRestorePos_Landroid_os_Bundle_;
		public unsafe void BundleRestorePos (global::Android.OS.Bundle? p0)
		{
			if (id_BundleRestorePos_Landroid_os_Bundle_ == IntPtr.Zero)
				id_BundleRestorePos_Landroid_os_Bundle_ = JNIEnv.GetMethodID (class_ref, "BundleRestorePos", "(Landroid/os/Bundle;)V");
			// The argument array lives on the stack only for this call, which is long enough
			// because JNI reads the values during CallVoidMethod. Slot order must follow the
			// "(Landroid/os/Bundle;)V" signature.
			JValue* __args = stackalloc JValue [1];
			// A null Bundle is sent as a zero handle, which Java receives as null.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// The call goes through this object's handle, so Java dispatches to the implementing
			// class's method.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_BundleRestorePos_Landroid_os_Bundle_, __args);
		}
		/// <summary>
		/// Callback delegate cache for BundleSavePos, built and held the same way as the one for
		/// BundleRestorePos.
		/// </summary>
		static Delegate cb_BundleSavePos_Landroid_os_Bundle_;
#pragma warning disable 0169
		static Delegate GetBundleSavePos_Landroid_os_Bundle_Handler ()
		{
			if (cb_BundleSavePos_Landroid_os_Bundle_ == null)
				cb_BundleSavePos_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_BundleSavePos_Landroid_os_Bundle_);
			return cb_BundleSavePos_Landroid_os_Bundle_;
		}

		/// <summary>
		/// Java-to-managed twin of BundleSavePos. A null Bundle from Java arrives as null, and the
		/// caller's references are not taken over.
		/// </summary>
		static void n_BundleSavePos_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.OS.Bundle? p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.BundleSavePos (p0);
		}
#pragma warning restore 0169

		IntPtr id_BundleSavePos_Landroid_os_Bundle_;
		/// <summary>
		/// Same marshalling as BundleRestorePos, but it resolves and invokes BundleSavePos. Its
		/// method ID is cached in its own field, so the two calls never share an ID.
		/// </summary>
		public unsafe void BundleSavePos (global::Android.OS.Bundle? p0)
		{
			if (id_BundleSavePos_Landroid_os_Bundle_ == IntPtr.Zero)
				id_BundleSavePos_Landroid_os_Bundle_ = JNIEnv.GetMethodID (class_ref, "BundleSavePos", "(Landroid/os/Bundle;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_BundleSavePos_Landroid_os_Bundle_, __args);
		}
		/// <summary>
		/// Callback delegate cache for GetScreenX. The delegate's native shape takes a float and an
		/// int and returns an int, matching n_GetScreenX_FI.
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
		/// Primitive arguments arrive by value, so no handle conversion is needed. The int result
		/// from the managed implementation goes straight back to Java.
		/// </summary>
		static int n_GetScreenX_FI (IntPtr jnienv, IntPtr native__this, float p0, int p1)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			int __ret = (int) __this.GetScreenX (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_GetScreenX_FI;
		/// <summary>
		/// Packs float p0 into slot 0 and int p1 into slot 1 to match "(FI)I". For example,
		/// GetScreenX(2.5f, 3) sends JValue(2.5f) and JValue(3) and returns whatever int the Java
		/// method returns through CallIntMethod.
		/// </summary>
		public unsafe int GetScreenX (float p0, int p1)
		{
			if (id_GetScreenX_FI == IntPtr.Zero)
				id_GetScreenX_FI = JNIEnv.GetMethodID (class_ref, "GetScreenX", "(FI)I");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			var __rm = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_GetScreenX_FI, __args);
			return __rm;
		}
		/// <summary>
		/// Callback delegate cache for GetScreenY, separate from GetScreenX's even though both
		/// delegates have the same shape.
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
		/// Forwards both primitive arguments to the managed GetScreenY and returns its int to Java
		/// unchanged.
		/// </summary>
		static int n_GetScreenY_FI (IntPtr jnienv, IntPtr native__this, float p0, int p1)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			int __ret = (int) __this.GetScreenY (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_GetScreenY_FI;
		/// <summary>
		/// Same shape as GetScreenX, with its own cached ID. Sharing one ID between the two would
		/// invoke the wrong Java method.
		/// </summary>
		public unsafe int GetScreenY (float p0, int p1)
		{
			if (id_GetScreenY_FI == IntPtr.Zero)
				id_GetScreenY_FI = JNIEnv.GetMethodID (class_ref, "GetScreenY", "(FI)I");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			var __rm = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_GetScreenY_FI, __args);
			return __rm;
		}
		/// <summary>
		/// Callback delegate cache for PDFAddAnnotRect, whose native shape carries four floats and
		/// an int with no result.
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
		/// All five values are primitives, so they are forwarded in the order Java passed them.
		/// </summary>
		static void n_PDFAddAnnotRect_FFFFI (IntPtr jnienv, IntPtr native__this, float p0, float p1, float p2, float p3, int p4)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFAddAnnotRect (p0, p1, p2, p3, p4);
		}
#pragma warning restore 0169

		IntPtr id_PDFAddAnnotRect_FFFFI;
		/// <summary>
		/// Places the four floats and the int in slots 0 to 4 in declaration order, matching
		/// "(FFFFI)V". The order has to follow the signature because JNI reads JValue slots by
		/// position.
		/// </summary>
		public unsafe void PDFAddAnnotRect (float p0, float p1, float p2, float p3, int p4)
		{
			if (id_PDFAddAnnotRect_FFFFI == IntPtr.Zero)
				id_PDFAddAnnotRect_FFFFI = JNIEnv.GetMethodID (class_ref, "PDFAddAnnotRect", "(FFFFI)V");
			JValue* __args = stackalloc JValue [5];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			__args [4] = new JValue (p4);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFAddAnnotRect_FFFFI, __args);
		}
		/// <summary>
		/// Callback delegate cache for PDFCanSave, whose native shape has no arguments and a
		/// boolean result.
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
		/// Returns the managed implementation's bool to Java as the JNI boolean result.
		/// </summary>
		static bool n_PDFCanSave (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.PDFCanSave ();
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_PDFCanSave;
		/// <summary>
		/// Takes no arguments, so the CallBooleanMethod overload without an argument array is used,
		/// and the Java boolean comes back as a bool.
		/// </summary>
		public unsafe bool PDFCanSave ()
		{
			if (id_PDFCanSave == IntPtr.Zero)
				id_PDFCanSave = JNIEnv.GetMethodID (class_ref, "PDFCanSave", "()Z");
			var __rm = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_PDFCanSave);
			return __rm;
		}
		/// <summary>
		/// Callback delegate cache for PDFCancelAnnot. It and the other no-argument void callbacks
		/// share one delegate shape but each has its own field.
		/// </summary>
		static Delegate cb_PDFCancelAnnot;
#pragma warning disable 0169
		static Delegate GetPDFCancelAnnotHandler ()
		{
			if (cb_PDFCancelAnnot == null)
				cb_PDFCancelAnnot = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFCancelAnnot);
			return cb_PDFCancelAnnot;
		}

		/// <summary>
		/// A no-argument forward: only the peer has to be resolved before the call.
		/// </summary>
		static void n_PDFCancelAnnot (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFCancelAnnot ();
		}
#pragma warning restore 0169

		IntPtr id_PDFCancelAnnot;
		/// <summary>
		/// No-argument void call that follows the same look-up-once, then invoke pattern.
		/// </summary>
		public unsafe void PDFCancelAnnot ()
		{
			if (id_PDFCancelAnnot == IntPtr.Zero)
				id_PDFCancelAnnot = JNIEnv.GetMethodID (class_ref, "PDFCancelAnnot", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFCancelAnnot);
		}
		static Delegate cb_PDFClose;
#pragma warning disable 0169
		static Delegate GetPDFCloseHandler ()
		{
			if (cb_PDFClose == null)
				cb_PDFClose = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFClose);
			return cb_PDFClose;
		}

		/// <summary>
		/// Forwards a Java PDFClose call to the managed implementation. No value is returned.
		/// </summary>
		static void n_PDFClose (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFClose ();
		}
#pragma warning restore 0169

		IntPtr id_PDFClose;
		/// <summary>
		/// The ID cached here belongs to this invoker only and is not shared with other invokers
		/// that wrap the same Java class.
		/// </summary>
		public unsafe void PDFClose ()
		{
			if (id_PDFClose == IntPtr.Zero)
				id_PDFClose = JNIEnv.GetMethodID (class_ref, "PDFClose", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFClose);
		}
		static Delegate cb_PDFEditAnnot;
#pragma warning disable 0169
		static Delegate GetPDFEditAnnotHandler ()
		{
			if (cb_PDFEditAnnot == null)
				cb_PDFEditAnnot = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFEditAnnot);
			return cb_PDFEditAnnot;
		}

		/// <summary>
		/// Forwards PDFEditAnnot with no arguments and no result.
		/// </summary>
		static void n_PDFEditAnnot (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFEditAnnot ();
		}
#pragma warning restore 0169

		IntPtr id_PDFEditAnnot;
		/// <summary>
		/// No-argument void call, resolved against class_ref on first use.
		/// </summary>
		public unsafe void PDFEditAnnot ()
		{
			if (id_PDFEditAnnot == IntPtr.Zero)
				id_PDFEditAnnot = JNIEnv.GetMethodID (class_ref, "PDFEditAnnot", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFEditAnnot);
		}
		static Delegate cb_PDFEndAnnot;
#pragma warning disable 0169
		static Delegate GetPDFEndAnnotHandler ()
		{
			if (cb_PDFEndAnnot == null)
				cb_PDFEndAnnot = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFEndAnnot);
			return cb_PDFEndAnnot;
		}

		/// <summary>
		/// Forwards PDFEndAnnot with no arguments and no result.
		/// </summary>
		static void n_PDFEndAnnot (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFEndAnnot ();
		}
#pragma warning restore 0169

		IntPtr id_PDFEndAnnot;
		/// <summary>
		/// No-argument void call with its own lazily filled ID.
		/// </summary>
		public unsafe void PDFEndAnnot ()
		{
			if (id_PDFEndAnnot == IntPtr.Zero)
				id_PDFEndAnnot = JNIEnv.GetMethodID (class_ref, "PDFEndAnnot", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFEndAnnot);
		}
		static Delegate cb_PDFFind_I;
#pragma warning disable 0169
		static Delegate GetPDFFind_IHandler ()
		{
			if (cb_PDFFind_I == null)
				cb_PDFFind_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFFind_I);
			return cb_PDFFind_I;
		}

		/// <summary>
		/// The int arrives by value and is passed to the managed PDFFind unchanged.
		/// </summary>
		static void n_PDFFind_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFFind (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFFind_I;
		/// <summary>
		/// Sends one int in slot 0, matching "(I)V".
		/// </summary>
		public unsafe void PDFFind (int p0)
		{
			if (id_PDFFind_I == IntPtr.Zero)
				id_PDFFind_I = JNIEnv.GetMethodID (class_ref, "PDFFind", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFFind_I, __args);
		}
		static Delegate cb_PDFFindEnd;
#pragma warning disable 0169
		static Delegate GetPDFFindEndHandler ()
		{
			if (cb_PDFFindEnd == null)
				cb_PDFFindEnd = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFFindEnd);
			return cb_PDFFindEnd;
		}

		/// <summary>
		/// Forwards PDFFindEnd with no arguments.
		/// </summary>
		static void n_PDFFindEnd (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFFindEnd ();
		}
#pragma warning restore 0169

		IntPtr id_PDFFindEnd;
		/// <summary>
		/// No-argument void call.
		/// </summary>
		public unsafe void PDFFindEnd ()
		{
			if (id_PDFFindEnd == IntPtr.Zero)
				id_PDFFindEnd = JNIEnv.GetMethodID (class_ref, "PDFFindEnd", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFFindEnd);
		}
		static Delegate cb_PDFFindStart_Ljava_lang_String_ZZ;
#pragma warning disable 0169
		static Delegate GetPDFFindStart_Ljava_lang_String_ZZHandler ()
		{
			if (cb_PDFFindStart_Ljava_lang_String_ZZ == null)
				cb_PDFFindStart_Ljava_lang_String_ZZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZZ_V) n_PDFFindStart_Ljava_lang_String_ZZ);
			return cb_PDFFindStart_Ljava_lang_String_ZZ;
		}

		/// <summary>
		/// Converts the Java string handle to a managed string with DoNotTransfer, so the caller
		/// keeps its reference. The two booleans arrive by value.
		/// </summary>
		static void n_PDFFindStart_Ljava_lang_String_ZZ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1, bool p2)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The ! again only silences the nullable warning.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFFindStart (p0, p1, p2);
		}
#pragma warning restore 0169

		IntPtr id_PDFFindStart_Ljava_lang_String_ZZ;
		/// <summary>
		/// Sends a string and two booleans in slots 0 to 2, per "(Ljava/lang/String;ZZ)V".
		/// </summary>
		public unsafe void PDFFindStart (string p0, bool p1, bool p2)
		{
			if (id_PDFFindStart_Ljava_lang_String_ZZ == IntPtr.Zero)
				id_PDFFindStart_Ljava_lang_String_ZZ = JNIEnv.GetMethodID (class_ref, "PDFFindStart", "(Ljava/lang/String;ZZ)V");
			// NewString creates a Java string as a local reference that this method owns and must
			// release.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFFindStart_Ljava_lang_String_ZZ, __args);
			// Releases the string's local reference once the call returns. Without this, repeated
			// calls inside one long native frame would pile up local references.
			JNIEnv.DeleteLocalRef (native_p0);
		}
		static Delegate cb_PDFGetCurrPage;
#pragma warning disable 0169
		static Delegate GetPDFGetCurrPageHandler ()
		{
			if (cb_PDFGetCurrPage == null)
				cb_PDFGetCurrPage = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_PDFGetCurrPage);
			return cb_PDFGetCurrPage;
		}

		/// <summary>
		/// Returns the int produced by the managed PDFGetCurrPage directly to Java.
		/// </summary>
		static int n_PDFGetCurrPage (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			int __ret = __this.PDFGetCurrPage ();
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_PDFGetCurrPage;
		/// <summary>
		/// No-argument call whose int result comes back through CallIntMethod.
		/// </summary>
		public unsafe int PDFGetCurrPage ()
		{
			if (id_PDFGetCurrPage == IntPtr.Zero)
				id_PDFGetCurrPage = JNIEnv.GetMethodID (class_ref, "PDFGetCurrPage", "()I");
			var __rm = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_PDFGetCurrPage);
			return __rm;
		}
		static Delegate cb_PDFGetDoc;
#pragma warning disable 0169
		static Delegate GetPDFGetDocHandler ()
		{
			if (cb_PDFGetDoc == null)
				cb_PDFGetDoc = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_PDFGetDoc);
			return cb_PDFGetDoc;
		}

		/// <summary>
		/// Java-to-managed side of PDFGetDoc, which must hand Java a JNI reference rather than a
		/// managed object.
		/// </summary>
		static IntPtr n_PDFGetDoc (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// ToLocalJniHandle gives Java a new local reference to the returned Document's Java
			// object. A null Document becomes a zero handle, which Java sees as null.
			return JNIEnv.ToLocalJniHandle (__this.PDFGetDoc ());
		}
#pragma warning restore 0169

		IntPtr id_PDFGetDoc;
		public unsafe global::Com.Lormevik.Pdf.Document PDFGetDoc ()
		{
			if (id_PDFGetDoc == IntPtr.Zero)
				id_PDFGetDoc = JNIEnv.GetMethodID (class_ref, "PDFGetDoc", "()Lcom/lormevik/pdf/Document;");
			// CallObjectMethod returns a local reference. TransferLocalRef lets the wrapper take
			// it over, so no DeleteLocalRef follows here.
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_PDFGetDoc), JniHandleOwnership.TransferLocalRef)!;
		}
		static Delegate cb_PDFGotoPage_I;
#pragma warning disable 0169
		static Delegate GetPDFGotoPage_IHandler ()
		{
			if (cb_PDFGotoPage_I == null)
				cb_PDFGotoPage_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFGotoPage_I);
			return cb_PDFGotoPage_I;
		}

		/// <summary>
		/// Forwards the int argument to the managed PDFGotoPage.
		/// </summary>
		static void n_PDFGotoPage_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFGotoPage (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFGotoPage_I;
		/// <summary>
		/// One int in slot 0, matching "(I)V".
		/// </summary>
		public unsafe void PDFGotoPage (int p0)
		{
			if (id_PDFGotoPage_I == IntPtr.Zero)
				id_PDFGotoPage_I = JNIEnv.GetMethodID (class_ref, "PDFGotoPage", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFGotoPage_I, __args);
		}
		static Delegate cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_;
#pragma warning disable 0169
		static Delegate GetPDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_Handler ()
		{
			if (cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_ == null)
				cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_);
			return cb_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_;
		}

		/// <summary>
		/// Both object handles are resolved with DoNotTransfer. The first is wrapped as a Document
		/// and the second as an ILayoutViewPDFLayoutListener.
		/// </summary>
		static void n_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Lormevik.Pdf.Document p0 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener p1 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFOpen (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_;
		/// <summary>
		/// Each reference argument is sent as its handle, or as zero when it is null. The signature
		/// uses $ to name the listener type, which is the JNI form for a nested class.
		/// </summary>
		public unsafe void PDFOpen (global::Com.Lormevik.Pdf.Document p0, global::Com.Lormevik.View.ILayoutViewPDFLayoutListener p1)
		{
			if (id_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_ == IntPtr.Zero)
				id_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_ = JNIEnv.GetMethodID (class_ref, "PDFOpen", "(Lcom/lormevik/pdf/Document;Lcom/lormevik/view/ILayoutView$PDFLayoutListener;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFOpen_Lcom_selmeria_Document_Lcom_lormevik_view_ILayoutView_PDFLayoutListener_, __args);
		}
		static Delegate cb_PDFPerformAnnot;
#pragma warning disable 0169
		static Delegate GetPDFPerformAnnotHandler ()
		{
			if (cb_PDFPerformAnnot == null)
				cb_PDFPerformAnnot = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFPerformAnnot);
			return cb_PDFPerformAnnot;
		}

		/// <summary>
		/// Forwards PDFPerformAnnot with no arguments.
		/// </summary>
		static void n_PDFPerformAnnot (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFPerformAnnot ();
		}
#pragma warning restore 0169

		IntPtr id_PDFPerformAnnot;
		/// <summary>
		/// No-argument void call.
		/// </summary>
		public unsafe void PDFPerformAnnot ()
		{
			if (id_PDFPerformAnnot == IntPtr.Zero)
				id_PDFPerformAnnot = JNIEnv.GetMethodID (class_ref, "PDFPerformAnnot", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFPerformAnnot);
		}
		static Delegate cb_PDFRedo;
#pragma warning disable 0169
		static Delegate GetPDFRedoHandler ()
		{
			if (cb_PDFRedo == null)
				cb_PDFRedo = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFRedo);
			return cb_PDFRedo;
		}

		/// <summary>
		/// Forwards PDFRedo with no arguments.
		/// </summary>
		static void n_PDFRedo (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFRedo ();
		}
#pragma warning restore 0169

		IntPtr id_PDFRedo;
		/// <summary>
		/// No-argument void call with its own ID cache.
		/// </summary>
		public unsafe void PDFRedo ()
		{
			if (id_PDFRedo == IntPtr.Zero)
				id_PDFRedo = JNIEnv.GetMethodID (class_ref, "PDFRedo", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFRedo);
		}
		static Delegate cb_PDFRemoveAnnot;
#pragma warning disable 0169
		static Delegate GetPDFRemoveAnnotHandler ()
		{
			if (cb_PDFRemoveAnnot == null)
				cb_PDFRemoveAnnot = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFRemoveAnnot);
			return cb_PDFRemoveAnnot;
		}

		/// <summary>
		/// Forwards PDFRemoveAnnot with no arguments.
		/// </summary>
		static void n_PDFRemoveAnnot (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFRemoveAnnot ();
		}
#pragma warning restore 0169

		IntPtr id_PDFRemoveAnnot;
		/// <summary>
		/// No-argument void call.
		/// </summary>
		public unsafe void PDFRemoveAnnot ()
		{
			if (id_PDFRemoveAnnot == IntPtr.Zero)
				id_PDFRemoveAnnot = JNIEnv.GetMethodID (class_ref, "PDFRemoveAnnot", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFRemoveAnnot);
		}
		static Delegate cb_PDFSave;
#pragma warning disable 0169
		static Delegate GetPDFSaveHandler ()
		{
			if (cb_PDFSave == null)
				cb_PDFSave = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_PDFSave);
			return cb_PDFSave;
		}

		/// <summary>
		/// Returns the managed PDFSave result to Java as a boolean.
		/// </summary>
		static bool n_PDFSave (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.PDFSave ();
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_PDFSave;
		/// <summary>
		/// No-argument call that returns the Java boolean through CallBooleanMethod.
		/// </summary>
		public unsafe bool PDFSave ()
		{
			if (id_PDFSave == IntPtr.Zero)
				id_PDFSave = JNIEnv.GetMethodID (class_ref, "PDFSave", "()Z");
			var __rm = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_PDFSave);
			return __rm;
		}
		static Delegate cb_PDFScrolltoPage_I;
#pragma warning disable 0169
		static Delegate GetPDFScrolltoPage_IHandler ()
		{
			if (cb_PDFScrolltoPage_I == null)
				cb_PDFScrolltoPage_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFScrolltoPage_I);
			return cb_PDFScrolltoPage_I;
		}

		/// <summary>
		/// Forwards the int argument to the managed PDFScrolltoPage.
		/// </summary>
		static void n_PDFScrolltoPage_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFScrolltoPage (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFScrolltoPage_I;
		/// <summary>
		/// One int in slot 0, matching "(I)V", kept under its own ID separate from PDFGotoPage.
		/// </summary>
		public unsafe void PDFScrolltoPage (int p0)
		{
			if (id_PDFScrolltoPage_I == IntPtr.Zero)
				id_PDFScrolltoPage_I = JNIEnv.GetMethodID (class_ref, "PDFScrolltoPage", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFScrolltoPage_I, __args);
		}
		static Delegate cb_PDFSetAttachment_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetPDFSetAttachment_Ljava_lang_String_Handler ()
		{
			if (cb_PDFSetAttachment_Ljava_lang_String_ == null)
				cb_PDFSetAttachment_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_PDFSetAttachment_Ljava_lang_String_);
			return cb_PDFSetAttachment_Ljava_lang_String_;
		}

		/// <summary>
		/// Turns the string handle into a managed string without taking ownership, then returns the
		/// managed bool result to Java.
		/// </summary>
		static bool n_PDFSetAttachment_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.PDFSetAttachment (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_PDFSetAttachment_Ljava_lang_String_;
		/// <summary>
		/// Sends one new Java string per "(Ljava/lang/String;)Z" and returns the Java boolean.
		/// </summary>
		public unsafe bool PDFSetAttachment (string p0)
		{
			if (id_PDFSetAttachment_Ljava_lang_String_ == IntPtr.Zero)
				id_PDFSetAttachment_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "PDFSetAttachment", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			var __rm = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetAttachment_Ljava_lang_String_, __args);
			// The result is captured in __rm before the string's local reference is released, so
			// the value can still be returned after cleanup.
			JNIEnv.DeleteLocalRef (native_p0);
			return __rm;
		}
		static Delegate cb_PDFSetEditbox_I;
#pragma warning disable 0169
		static Delegate GetPDFSetEditbox_IHandler ()
		{
			if (cb_PDFSetEditbox_I == null)
				cb_PDFSetEditbox_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_PDFSetEditbox_I);
			return cb_PDFSetEditbox_I;
		}

		/// <summary>
		/// Forwards the int to the managed PDFSetEditbox. The Ellipse, Ink, Line, Note, Polygon,
		/// Polyline, Rect, Stamp and View callbacks below follow the same pattern.
		/// </summary>
		static void n_PDFSetEditbox_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetEditbox (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFSetEditbox_I;
		/// <summary>
		/// One int in slot 0, matching "(I)V". The same one-int void pattern repeats in the setters
		/// down to PDFSetView, each with its own cached ID.
		/// </summary>
		public unsafe void PDFSetEditbox (int p0)
		{
			if (id_PDFSetEditbox_I == IntPtr.Zero)
				id_PDFSetEditbox_I = JNIEnv.GetMethodID (class_ref, "PDFSetEditbox", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetEditbox_I, __args);
		}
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
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetEllipse (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFSetEllipse_I;
		/// <summary>
		/// One int, void result, with the ID cached in id_PDFSetEllipse_I.
		/// </summary>
		public unsafe void PDFSetEllipse (int p0)
		{
			if (id_PDFSetEllipse_I == IntPtr.Zero)
				id_PDFSetEllipse_I = JNIEnv.GetMethodID (class_ref, "PDFSetEllipse", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetEllipse_I, __args);
		}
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
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetInk (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFSetInk_I;
		/// <summary>
		/// One int, void result, with the ID cached in id_PDFSetInk_I.
		/// </summary>
		public unsafe void PDFSetInk (int p0)
		{
			if (id_PDFSetInk_I == IntPtr.Zero)
				id_PDFSetInk_I = JNIEnv.GetMethodID (class_ref, "PDFSetInk", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetInk_I, __args);
		}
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
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetLine (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFSetLine_I;
		/// <summary>
		/// One int, void result, with the ID cached in id_PDFSetLine_I.
		/// </summary>
		public unsafe void PDFSetLine (int p0)
		{
			if (id_PDFSetLine_I == IntPtr.Zero)
				id_PDFSetLine_I = JNIEnv.GetMethodID (class_ref, "PDFSetLine", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetLine_I, __args);
		}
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
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetNote (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFSetNote_I;
		/// <summary>
		/// One int, void result, with the ID cached in id_PDFSetNote_I.
		/// </summary>
		public unsafe void PDFSetNote (int p0)
		{
			if (id_PDFSetNote_I == IntPtr.Zero)
				id_PDFSetNote_I = JNIEnv.GetMethodID (class_ref, "PDFSetNote", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetNote_I, __args);
		}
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
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetPolygon (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFSetPolygon_I;
		/// <summary>
		/// One int, void result, with the ID cached in id_PDFSetPolygon_I.
		/// </summary>
		public unsafe void PDFSetPolygon (int p0)
		{
			if (id_PDFSetPolygon_I == IntPtr.Zero)
				id_PDFSetPolygon_I = JNIEnv.GetMethodID (class_ref, "PDFSetPolygon", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetPolygon_I, __args);
		}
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
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetPolyline (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFSetPolyline_I;
		/// <summary>
		/// One int, void result, with the ID cached in id_PDFSetPolyline_I.
		/// </summary>
		public unsafe void PDFSetPolyline (int p0)
		{
			if (id_PDFSetPolyline_I == IntPtr.Zero)
				id_PDFSetPolyline_I = JNIEnv.GetMethodID (class_ref, "PDFSetPolyline", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetPolyline_I, __args);
		}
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
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetRect (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFSetRect_I;
		/// <summary>
		/// One int, void result, with the ID cached in id_PDFSetRect_I.
		/// </summary>
		public unsafe void PDFSetRect (int p0)
		{
			if (id_PDFSetRect_I == IntPtr.Zero)
				id_PDFSetRect_I = JNIEnv.GetMethodID (class_ref, "PDFSetRect", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetRect_I, __args);
		}
		/// <summary>
		/// Callback delegate cache for PDFSetSelMarkup. Unlike the neighbouring setters, its
		/// delegate shape returns a boolean.
		/// </summary>
		static Delegate cb_PDFSetSelMarkup_I;
#pragma warning disable 0169
		static Delegate GetPDFSetSelMarkup_IHandler ()
		{
			if (cb_PDFSetSelMarkup_I == null)
				cb_PDFSetSelMarkup_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_Z) n_PDFSetSelMarkup_I);
			return cb_PDFSetSelMarkup_I;
		}

		/// <summary>
		/// Forwards the int and returns the managed bool to Java.
		/// </summary>
		static bool n_PDFSetSelMarkup_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.PDFSetSelMarkup (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_PDFSetSelMarkup_I;
		/// <summary>
		/// Takes one int like its neighbours but matches "(I)Z", so it uses CallBooleanMethod and
		/// returns the result.
		/// </summary>
		public unsafe bool PDFSetSelMarkup (int p0)
		{
			if (id_PDFSetSelMarkup_I == IntPtr.Zero)
				id_PDFSetSelMarkup_I = JNIEnv.GetMethodID (class_ref, "PDFSetSelMarkup", "(I)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			var __rm = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetSelMarkup_I, __args);
			return __rm;
		}
		static Delegate cb_PDFSetSelect;
#pragma warning disable 0169
		static Delegate GetPDFSetSelectHandler ()
		{
			if (cb_PDFSetSelect == null)
				cb_PDFSetSelect = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFSetSelect);
			return cb_PDFSetSelect;
		}

		/// <summary>
		/// Forwards PDFSetSelect, which takes no arguments, unlike the other setters.
		/// </summary>
		static void n_PDFSetSelect (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetSelect ();
		}
#pragma warning restore 0169

		IntPtr id_PDFSetSelect;
		/// <summary>
		/// No-argument void call.
		/// </summary>
		public unsafe void PDFSetSelect ()
		{
			if (id_PDFSetSelect == IntPtr.Zero)
				id_PDFSetSelect = JNIEnv.GetMethodID (class_ref, "PDFSetSelect", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetSelect);
		}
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
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetStamp (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFSetStamp_I;
		/// <summary>
		/// One int, void result, with the ID cached in id_PDFSetStamp_I.
		/// </summary>
		public unsafe void PDFSetStamp (int p0)
		{
			if (id_PDFSetStamp_I == IntPtr.Zero)
				id_PDFSetStamp_I = JNIEnv.GetMethodID (class_ref, "PDFSetStamp", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetStamp_I, __args);
		}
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
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFSetView (p0);
		}
#pragma warning restore 0169

		IntPtr id_PDFSetView_I;
		/// <summary>
		/// One int, void result, with the ID cached in id_PDFSetView_I.
		/// </summary>
		public unsafe void PDFSetView (int p0)
		{
			if (id_PDFSetView_I == IntPtr.Zero)
				id_PDFSetView_I = JNIEnv.GetMethodID (class_ref, "PDFSetView", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFSetView_I, __args);
		}
		static Delegate cb_PDFUndo;
#pragma warning disable 0169
		static Delegate GetPDFUndoHandler ()
		{
			if (cb_PDFUndo == null)
				cb_PDFUndo = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFUndo);
			return cb_PDFUndo;
		}

		/// <summary>
		/// Forwards PDFUndo with no arguments.
		/// </summary>
		static void n_PDFUndo (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFUndo ();
		}
#pragma warning restore 0169

		IntPtr id_PDFUndo;
		/// <summary>
		/// No-argument void call.
		/// </summary>
		public unsafe void PDFUndo ()
		{
			if (id_PDFUndo == IntPtr.Zero)
				id_PDFUndo = JNIEnv.GetMethodID (class_ref, "PDFUndo", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFUndo);
		}
		static Delegate cb_PDFUpdateCurrPage;
#pragma warning disable 0169
		static Delegate GetPDFUpdateCurrPageHandler ()
		{
			if (cb_PDFUpdateCurrPage == null)
				cb_PDFUpdateCurrPage = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PDFUpdateCurrPage);
			return cb_PDFUpdateCurrPage;
		}

		/// <summary>
		/// Forwards PDFUpdateCurrPage with no arguments.
		/// </summary>
		static void n_PDFUpdateCurrPage (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.PDFUpdateCurrPage ();
		}
#pragma warning restore 0169

		IntPtr id_PDFUpdateCurrPage;
		/// <summary>
		/// No-argument void call, looked up against class_ref on first use and then served from
		/// id_PDFUpdateCurrPage.
		/// </summary>
		public unsafe void PDFUpdateCurrPage ()
		{
			if (id_PDFUpdateCurrPage == IntPtr.Zero)
				id_PDFUpdateCurrPage = JNIEnv.GetMethodID (class_ref, "PDFUpdateCurrPage", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_PDFUpdateCurrPage);
		}
		
	}
}
