/*
 * Lets C# code call a Java object that implements the interface
 * com/lormevik/view/ILayoutView$IVPage as if it were an ILayoutViewVPage, and lets Java call
 * managed implementations of that interface. Calls going out start in the public members, such as
 * ToPDFX or PageNo. Each one looks up its JNI method ID the first time it runs, using the wrapped
 * object's own class, and then invokes it through JNIEnv. Calls coming in arrive at the static n_
 * functions. Each Get…Handler returns a delegate wrapping one of those functions, builds it on its
 * first call and reuses it afterwards. The constructor must have set class_ref before any method
 * ID is looked up, and Dispose releases it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View {
	/// <summary>
	/// Binds this type to the Java interface name, and DoNotGenerateAcw=true tells the Android
	/// build not to create a Java wrapper class for it.
	/// </summary>
	[global::Android.Runtime.Register ("com/lormevik/view/ILayoutView$IVPage", DoNotGenerateAcw=true)]
	internal class ILayoutViewVPageInvoker : global::Java.Lang.Object, global::Com.Lormevik.View.ILayoutViewVPage {

		/// <summary>
		/// Holds the peer member table for the interface type; java_class_ref and the
		/// JniPeerMembers override both read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/ILayoutView$IVPage", typeof (ILayoutViewVPageInvoker));

		/// <summary>
		/// This is the interface's class, which Validate uses for its type check; class_ref below
		/// is the concrete runtime class of the wrapped object.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the per-instance class_ref, the wrapped object's actual class, and not the
		/// shared interface class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// A global reference owned by this instance: it is created in the constructor and deleted
		/// in Dispose, and every GetMethodID below looks up methods on it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for the handle, and transfer says whether the caller's
		/// reference passes to the wrapper.
		/// </summary>
		public static global::Com.Lormevik.View.ILayoutViewVPage GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (handle, transfer);
		}

		/// <summary>
		/// This runs inside the base constructor call, so a handle whose Java object does not
		/// implement the interface throws InvalidCastException, naming its real Java class, before
		/// any wrapper state exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.lormevik.view.ILayoutView.IVPage"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing class_ref after the delete makes a second Dispose skip the deletion.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ILayoutViewVPageInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame, so it is promoted to a global reference that can be kept across calls, and
			// the local reference is freed at once so none pile up.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Caches the delegate in a static field, so it is created on the first request and then
		/// reused for every instance.
		/// </summary>
		static Delegate cb_CreateInvertMatrix_FF;
#pragma warning disable 0169
		static Delegate GetCreateInvertMatrix_FFHandler ()
		{
			if (cb_CreateInvertMatrix_FF == null)
				cb_CreateInvertMatrix_FF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFF_L) n_CreateInvertMatrix_FF);
			return cb_CreateInvertMatrix_FF;
		}

		/// <summary>
		/// Entry point from Java. DoNotTransfer leaves the Java caller as owner of native__this,
		/// and the managed Matrix result is turned into a new local JNI reference for Java to
		/// receive.
		/// </summary>
		static IntPtr n_CreateInvertMatrix_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			global::Com.Lormevik.View.ILayoutViewVPage __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CreateInvertMatrix (p0, p1));
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero means the method ID has not been looked up yet. The signature
		/// "(FF)Lcom/lormevik/pdf/Matrix;" declares two floats in and a Matrix out.
		/// </summary>
		IntPtr id_CreateInvertMatrix_FF;
		public unsafe global::Com.Lormevik.Pdf.Matrix CreateInvertMatrix (float p0, float p1)
		{
			if (id_CreateInvertMatrix_FF == IntPtr.Zero)
				id_CreateInvertMatrix_FF = JNIEnv.GetMethodID (class_ref, "CreateInvertMatrix", "(FF)Lcom/lormevik/pdf/Matrix;");
			// The arguments go into a stack buffer in the order the signature lists them, p0 then
			// p1, and the buffer lives only for this call.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// TransferLocalRef gives the local reference returned by CallObjectMethod to the
			// wrapper, so the reference is not left behind in the local table.
			var __rm = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Matrix> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_CreateInvertMatrix_FF, __args), JniHandleOwnership.TransferLocalRef);
			return __rm;
		}

		static Delegate cb_GetVX_F;
#pragma warning disable 0169
		static Delegate GetGetVX_FHandler ()
		{
			if (cb_GetVX_F == null)
				cb_GetVX_F = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPF_I) n_GetVX_F);
			return cb_GetVX_F;
		}

		/// <summary>
		/// Primitive results like this int go back to Java directly, with no handle conversion,
		/// unlike CreateInvertMatrix.
		/// </summary>
		static int n_GetVX_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			global::Com.Lormevik.View.ILayoutViewVPage __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.GetVX (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_GetVX_F;
		/// <summary>
		/// Signature "(F)I": one float in, one int out, invoked through CallIntMethod.
		/// </summary>
		public unsafe int GetVX (float p0)
		{
			if (id_GetVX_F == IntPtr.Zero)
				id_GetVX_F = JNIEnv.GetMethodID (class_ref, "GetVX", "(F)I");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			var __rm = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_GetVX_F, __args);
			return __rm;
		}

		static Delegate cb_GetVY_F;
#pragma warning disable 0169
		static Delegate GetGetVY_FHandler ()
		{
			if (cb_GetVY_F == null)
				cb_GetVY_F = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPF_I) n_GetVY_F);
			return cb_GetVY_F;
		}

		static int n_GetVY_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			global::Com.Lormevik.View.ILayoutViewVPage __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.GetVY (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_GetVY_F;
		/// <summary>
		/// Same pattern as GetVX, but bound to the Java method GetVY.
		/// </summary>
		public unsafe int GetVY (float p0)
		{
			if (id_GetVY_F == IntPtr.Zero)
				id_GetVY_F = JNIEnv.GetMethodID (class_ref, "GetVY", "(F)I");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			var __rm = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_GetVY_F, __args);
			return __rm;
		}

		static Delegate cb_ToDIBX_F;
#pragma warning disable 0169
		static Delegate GetToDIBX_FHandler ()
		{
			if (cb_ToDIBX_F == null)
				cb_ToDIBX_F = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPF_F) n_ToDIBX_F);
			return cb_ToDIBX_F;
		}

		static float n_ToDIBX_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			global::Com.Lormevik.View.ILayoutViewVPage __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			float __ret = __this.ToDIBX (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_ToDIBX_F;
		/// <summary>
		/// Signature "(F)F": one float in, one float out, invoked through CallFloatMethod.
		/// </summary>
		public unsafe float ToDIBX (float p0)
		{
			if (id_ToDIBX_F == IntPtr.Zero)
				id_ToDIBX_F = JNIEnv.GetMethodID (class_ref, "ToDIBX", "(F)F");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			var __rm = JNIEnv.CallFloatMethod (((global::Java.Lang.Object) this).Handle, id_ToDIBX_F, __args);
			return __rm;
		}

		static Delegate cb_ToDIBY_F;
#pragma warning disable 0169
		static Delegate GetToDIBY_FHandler ()
		{
			if (cb_ToDIBY_F == null)
				cb_ToDIBY_F = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPF_F) n_ToDIBY_F);
			return cb_ToDIBY_F;
		}

		static float n_ToDIBY_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			global::Com.Lormevik.View.ILayoutViewVPage __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			float __ret = __this.ToDIBY (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_ToDIBY_F;
		public unsafe float ToDIBY (float p0)
		{
			if (id_ToDIBY_F == IntPtr.Zero)
				id_ToDIBY_F = JNIEnv.GetMethodID (class_ref, "ToDIBY", "(F)F");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			var __rm = JNIEnv.CallFloatMethod (((global::Java.Lang.Object) this).Handle, id_ToDIBY_F, __args);
			return __rm;
		}

		static Delegate cb_ToPDFSize_F;
#pragma warning disable 0169
		static Delegate GetToPDFSize_FHandler ()
		{
			if (cb_ToPDFSize_F == null)
				cb_ToPDFSize_F = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPF_F) n_ToPDFSize_F);
			return cb_ToPDFSize_F;
		}

		static float n_ToPDFSize_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			global::Com.Lormevik.View.ILayoutViewVPage __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			float __ret = __this.ToPDFSize (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_ToPDFSize_F;
		/// <summary>
		/// Same one-float-in, float-out pattern, bound to ToPDFSize.
		/// </summary>
		public unsafe float ToPDFSize (float p0)
		{
			if (id_ToPDFSize_F == IntPtr.Zero)
				id_ToPDFSize_F = JNIEnv.GetMethodID (class_ref, "ToPDFSize", "(F)F");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			var __rm = JNIEnv.CallFloatMethod (((global::Java.Lang.Object) this).Handle, id_ToPDFSize_F, __args);
			return __rm;
		}

		static Delegate cb_ToPDFX_FF;
#pragma warning disable 0169
		static Delegate GetToPDFX_FFHandler ()
		{
			if (cb_ToPDFX_FF == null)
				cb_ToPDFX_FF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFF_F) n_ToPDFX_FF);
			return cb_ToPDFX_FF;
		}

		static float n_ToPDFX_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			global::Com.Lormevik.View.ILayoutViewVPage __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			float __ret = __this.ToPDFX (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_ToPDFX_FF;
		/// <summary>
		/// Signature "(FF)F": two floats in, packed p0 then p1, and one float out.
		/// </summary>
		public unsafe float ToPDFX (float p0, float p1)
		{
			if (id_ToPDFX_FF == IntPtr.Zero)
				id_ToPDFX_FF = JNIEnv.GetMethodID (class_ref, "ToPDFX", "(FF)F");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			var __rm = JNIEnv.CallFloatMethod (((global::Java.Lang.Object) this).Handle, id_ToPDFX_FF, __args);
			return __rm;
		}

		static Delegate cb_ToPDFY_FF;
#pragma warning disable 0169
		static Delegate GetToPDFY_FFHandler ()
		{
			if (cb_ToPDFY_FF == null)
				cb_ToPDFY_FF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFF_F) n_ToPDFY_FF);
			return cb_ToPDFY_FF;
		}

		static float n_ToPDFY_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			global::Com.Lormevik.View.ILayoutViewVPage __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			float __ret = __this.ToPDFY (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_ToPDFY_FF;
		public unsafe float ToPDFY (float p0, float p1)
		{
			if (id_ToPDFY_FF == IntPtr.Zero)
				id_ToPDFY_FF = JNIEnv.GetMethodID (class_ref, "ToPDFY", "(FF)F");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			var __rm = JNIEnv.CallFloatMethod (((global::Java.Lang.Object) this).Handle, id_ToPDFY_FF, __args);
			return __rm;
		}

		static Delegate cb_GetPageNo;
#pragma warning disable 0169
		static Delegate GetGetPageNoHandler ()
		{
			if (cb_GetPageNo == null)
				cb_GetPageNo = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetPageNo);
			return cb_GetPageNo;
		}

		/// <summary>
		/// Java's GetPageNo method lands here and is served by the managed PageNo property getter.
		/// </summary>
		static int n_GetPageNo (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutViewVPage __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.PageNo;
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_GetPageNo;
		/// <summary>
		/// Calls the Java method "GetPageNo" with signature "()I", using the CallIntMethod overload
		/// that takes no argument buffer.
		/// </summary>
		public unsafe int PageNo {
			get {
				if (id_GetPageNo == IntPtr.Zero)
					id_GetPageNo = JNIEnv.GetMethodID (class_ref, "GetPageNo", "()I");
				var __rm = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_GetPageNo);
				return __rm;
			}
		}
	}
}
