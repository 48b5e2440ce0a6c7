/*
 * Wraps a Java object that implements the PDF layout listener interface, so managed code can hold
 * it as ILayoutViewPDFLayoutListener and call it through JNI. Traffic runs both ways. Each public
 * method looks up a Java method ID on the wrapped object's class once, then invokes it with
 * arguments packed into a stack JValue array. Each static n_ method receives a call coming from
 * Java and forwards it to the managed implementation found for the Java receiver, with
 * Get...Handler methods building and caching those entry delegates. The constructor must check the
 * handle and pin its class before any lookup, and Dispose releases that class.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View {
	[global::Android.Runtime.Register ("com/lormevik/view/ILayoutView$PDFLayoutListener", DoNotGenerateAcw=true)]
	internal class ILayoutViewPDFLayoutListenerInvoker : global::Java.Lang.Object, global::Com.Lormevik.View.ILayoutViewPDFLayoutListener {

		/// <summary>
		/// Describes the Java interface type rather than the concrete class of the wrapped object;
		/// its class handle is what Validate tests against.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/ILayoutView$PDFLayoutListener", typeof (ILayoutViewPDFLayoutListenerInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the concrete runtime class held in the instance field below, not the interface
		/// class from _members.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the concrete Java class of the wrapped object. It is set in the
		/// constructor and cleared in Dispose, and every method ID below is resolved against it, so
		/// it must be non-zero before any forwarding method runs.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed wrapper for handle through the runtime lookup; transfer decides
		/// whether that wrapper takes over the caller's reference.
		/// </summary>
		public static global::Com.Lormevik.View.ILayoutViewPDFLayoutListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (handle, transfer);
		}

		/// <summary>
		/// Runs as the argument of the base constructor call, so an object that does not implement
		/// the Java interface is rejected with InvalidCastException before any wrapper state
		/// exists. A matching handle is returned unchanged.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.lormevik.view.ILayoutView.PDFLayoutListener"));
			return handle;
		}

		/// <summary>
		/// Deletes and zeroes the class reference before the base disposes the object handle, so a
		/// second Dispose sees IntPtr.Zero and does not delete the class reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ILayoutViewPDFLayoutListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame. It is promoted to a global reference so the class stays usable across later
			// calls and threads, and the local one is freed at once so it does not occupy the
			// local reference table.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Static cache of the Java-to-managed entry delegate for OnPDFAnnotTapped, shared by all
		/// instances.
		/// </summary>
		static Delegate cb_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate on the first request and returns the cached one after that. The
		/// cast fixes its shape as environment, receiver, int and object handle, returning void,
		/// which matches n_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_.
		/// </summary>
		static Delegate GetOnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_Handler ()
		{
			if (cb_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_ == null)
				cb_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_);
			return cb_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_;
		}

		/// <summary>
		/// Entry point for a call from Java. It resolves the managed listener for the receiver and
		/// a managed Annotation for native_p1, both with DoNotTransfer so the Java caller keeps its
		/// references, then passes the int through unchanged.
		/// </summary>
		static void n_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lormevik.Pdf.Page.Annotation p1 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Page.Annotation> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFAnnotTapped (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cached per wrapper instance; IntPtr.Zero means it has not been looked up yet,
		/// so the first call pays for GetMethodID and later calls reuse it.
		/// </summary>
		IntPtr id_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_;
		public unsafe void OnPDFAnnotTapped (int p0, global::Com.Lormevik.Pdf.Page.Annotation p1)
		{
			// The JNI descriptor takes an int and a Page$Annotation and returns void.
			if (id_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_ == IntPtr.Zero)
				id_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_ = JNIEnv.GetMethodID (class_ref, "OnPDFAnnotTapped", "(ILcom/lormevik/pdf/Page$Annotation;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			// A null Annotation is sent as a zero handle, which Java receives as null.
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_, __args);
		}

		/// <summary>
		/// Same lazy static caching as above, here for the argument-less blank-tap callback.
		/// </summary>
		static Delegate cb_OnPDFBlankTapped;
#pragma warning disable 0169
		static Delegate GetOnPDFBlankTappedHandler ()
		{
			if (cb_OnPDFBlankTapped == null)
				cb_OnPDFBlankTapped = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnPDFBlankTapped);
			return cb_OnPDFBlankTapped;
		}

		/// <summary>
		/// Java passes only the environment and the receiver, so the call is forwarded with no
		/// arguments.
		/// </summary>
		static void n_OnPDFBlankTapped (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFBlankTapped ();
		}
#pragma warning restore 0169

		IntPtr id_OnPDFBlankTapped;
		public unsafe void OnPDFBlankTapped ()
		{
			if (id_OnPDFBlankTapped == IntPtr.Zero)
				id_OnPDFBlankTapped = JNIEnv.GetMethodID (class_ref, "OnPDFBlankTapped", "()V");
			// With no arguments, no JValue array is built and the call goes out bare.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFBlankTapped);
		}

		static Delegate cb_OnPDFDoubleTapped_FF;
#pragma warning disable 0169
		static Delegate GetOnPDFDoubleTapped_FFHandler ()
		{
			if (cb_OnPDFDoubleTapped_FF == null)
				cb_OnPDFDoubleTapped_FF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFF_Z) n_OnPDFDoubleTapped_FF);
			return cb_OnPDFDoubleTapped_FF;
		}

		/// <summary>
		/// This is the only callback here that returns a value. The managed listener's bool is
		/// handed back to Java as the result of the Java method.
		/// </summary>
		static bool n_OnPDFDoubleTapped_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.OnPDFDoubleTapped (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_OnPDFDoubleTapped_FF;
		public unsafe bool OnPDFDoubleTapped (float p0, float p1)
		{
			if (id_OnPDFDoubleTapped_FF == IntPtr.Zero)
				id_OnPDFDoubleTapped_FF = JNIEnv.GetMethodID (class_ref, "OnPDFDoubleTapped", "(FF)Z");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// The Java boolean result is returned to the managed caller as-is, with no other
			// processing.
			var __rm = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFDoubleTapped_FF, __args);
			return __rm;
		}

		static Delegate cb_OnPDFLongPressed_FF;
#pragma warning disable 0169
		static Delegate GetOnPDFLongPressed_FFHandler ()
		{
			if (cb_OnPDFLongPressed_FF == null)
				cb_OnPDFLongPressed_FF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFF_V) n_OnPDFLongPressed_FF);
			return cb_OnPDFLongPressed_FF;
		}

		/// <summary>
		/// Forwards the two floats from Java unchanged; unlike the double-tap entry point, nothing
		/// is returned.
		/// </summary>
		static void n_OnPDFLongPressed_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFLongPressed (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFLongPressed_FF;
		public unsafe void OnPDFLongPressed (float p0, float p1)
		{
			if (id_OnPDFLongPressed_FF == IntPtr.Zero)
				id_OnPDFLongPressed_FF = JNIEnv.GetMethodID (class_ref, "OnPDFLongPressed", "(FF)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFLongPressed_FF, __args);
		}

		static Delegate cb_OnPDFOpen3D_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnPDFOpen3D_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFOpen3D_Ljava_lang_String_ == null)
				cb_OnPDFOpen3D_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFOpen3D_Ljava_lang_String_);
			return cb_OnPDFOpen3D_Ljava_lang_String_;
		}

		/// <summary>
		/// GetString copies the Java string into a managed string without taking ownership of
		/// native_p0, so nothing is freed here.
		/// </summary>
		static void n_OnPDFOpen3D_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpen3D (p0);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFOpen3D_Ljava_lang_String_;
		public unsafe void OnPDFOpen3D (string p0)
		{
			if (id_OnPDFOpen3D_Ljava_lang_String_ == IntPtr.Zero)
				id_OnPDFOpen3D_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "OnPDFOpen3D", "(Ljava/lang/String;)V");
			// NewString creates a local Java string reference for p0. It is deleted right after
			// the call so repeated calls do not pile up local references in the current frame.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFOpen3D_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_OnPDFOpenAttachment_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnPDFOpenAttachment_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFOpenAttachment_Ljava_lang_String_ == null)
				cb_OnPDFOpenAttachment_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFOpenAttachment_Ljava_lang_String_);
			return cb_OnPDFOpenAttachment_Ljava_lang_String_;
		}

		/// <summary>
		/// Same string marshalling as OnPDFOpen3D: the Java string is converted to managed form
		/// with DoNotTransfer before the listener sees it.
		/// </summary>
		static void n_OnPDFOpenAttachment_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpenAttachment (p0);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFOpenAttachment_Ljava_lang_String_;
		public unsafe void OnPDFOpenAttachment (string p0)
		{
			if (id_OnPDFOpenAttachment_Ljava_lang_String_ == IntPtr.Zero)
				id_OnPDFOpenAttachment_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "OnPDFOpenAttachment", "(Ljava/lang/String;)V");
			// The temporary Java string lives only for the duration of CallVoidMethod and is
			// released on the last line.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFOpenAttachment_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_OnPDFOpenJS_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnPDFOpenJS_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFOpenJS_Ljava_lang_String_ == null)
				cb_OnPDFOpenJS_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFOpenJS_Ljava_lang_String_);
			return cb_OnPDFOpenJS_Ljava_lang_String_;
		}

		/// <summary>
		/// Receives a Java string from Java and hands the managed copy to the listener's
		/// OnPDFOpenJS.
		/// </summary>
		static void n_OnPDFOpenJS_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpenJS (p0);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFOpenJS_Ljava_lang_String_;
		public unsafe void OnPDFOpenJS (string p0)
		{
			if (id_OnPDFOpenJS_Ljava_lang_String_ == IntPtr.Zero)
				id_OnPDFOpenJS_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "OnPDFOpenJS", "(Ljava/lang/String;)V");
			// The local reference from NewString must be deleted after the call; keeping it would
			// leak one reference per invocation until the frame ends.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFOpenJS_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_OnPDFOpenMovie_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnPDFOpenMovie_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFOpenMovie_Ljava_lang_String_ == null)
				cb_OnPDFOpenMovie_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFOpenMovie_Ljava_lang_String_);
			return cb_OnPDFOpenMovie_Ljava_lang_String_;
		}

		/// <summary>
		/// Resolves the receiver and converts the string argument before calling OnPDFOpenMovie on
		/// the managed listener.
		/// </summary>
		static void n_OnPDFOpenMovie_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpenMovie (p0);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFOpenMovie_Ljava_lang_String_;
		public unsafe void OnPDFOpenMovie (string p0)
		{
			if (id_OnPDFOpenMovie_Ljava_lang_String_ == IntPtr.Zero)
				id_OnPDFOpenMovie_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "OnPDFOpenMovie", "(Ljava/lang/String;)V");
			// The string is created, passed as the single JValue, and released once the Java
			// method returns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFOpenMovie_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_OnPDFOpenSound_arrayILjava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnPDFOpenSound_arrayILjava_lang_String_Handler ()
		{
			if (cb_OnPDFOpenSound_arrayILjava_lang_String_ == null)
				cb_OnPDFOpenSound_arrayILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnPDFOpenSound_arrayILjava_lang_String_);
			return cb_OnPDFOpenSound_arrayILjava_lang_String_;
		}

		/// <summary>
		/// p0 arrives as a Java int array and is copied into a new managed int[]. The listener may
		/// change that copy, so afterwards the values are written back into the Java array, letting
		/// the Java caller see the changes. When p0 is null the write-back is skipped.
		/// </summary>
		static void n_OnPDFOpenSound_arrayILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			int[] p0 = (int[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (int));
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpenSound (p0, p1);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFOpenSound_arrayILjava_lang_String_;
		/// <summary>
		/// The array behaves as in-out. For example, passing {1, 2} creates a Java int[2]; if the
		/// Java method sets element 0 to 5, p0 reads {5, 2} once this returns.
		/// </summary>
		public unsafe void OnPDFOpenSound (int[] p0, string p1)
		{
			if (id_OnPDFOpenSound_arrayILjava_lang_String_ == IntPtr.Zero)
				id_OnPDFOpenSound_arrayILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "OnPDFOpenSound", "([ILjava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFOpenSound_arrayILjava_lang_String_, __args);
			// Only a non-null array is copied back and has its local reference freed. The string
			// reference for p1 is freed in every case.
			if (p0 != null) {
				JNIEnv.CopyArray (native_p0, p0);
				JNIEnv.DeleteLocalRef (native_p0);
			}
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static Delegate cb_OnPDFOpenURI_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnPDFOpenURI_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFOpenURI_Ljava_lang_String_ == null)
				cb_OnPDFOpenURI_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFOpenURI_Ljava_lang_String_);
			return cb_OnPDFOpenURI_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point for the URI callback; the Java string is turned into a managed string before
		/// forwarding.
		/// </summary>
		static void n_OnPDFOpenURI_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpenURI (p0);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFOpenURI_Ljava_lang_String_;
		public unsafe void OnPDFOpenURI (string p0)
		{
			if (id_OnPDFOpenURI_Ljava_lang_String_ == IntPtr.Zero)
				id_OnPDFOpenURI_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "OnPDFOpenURI", "(Ljava/lang/String;)V");
			// One local string reference is created per call and deleted after CallVoidMethod
			// returns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFOpenURI_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_OnPDFPageChanged_I;
#pragma warning disable 0169
		static Delegate GetOnPDFPageChanged_IHandler ()
		{
			if (cb_OnPDFPageChanged_I == null)
				cb_OnPDFPageChanged_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnPDFPageChanged_I);
			return cb_OnPDFPageChanged_I;
		}

		/// <summary>
		/// The int from Java is forwarded untouched; this wrapper applies no range check to it.
		/// </summary>
		static void n_OnPDFPageChanged_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFPageChanged (p0);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFPageChanged_I;
		public unsafe void OnPDFPageChanged (int p0)
		{
			// The descriptor (I)V takes one int and returns void.
			if (id_OnPDFPageChanged_I == IntPtr.Zero)
				id_OnPDFPageChanged_I = JNIEnv.GetMethodID (class_ref, "OnPDFPageChanged", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFPageChanged_I, __args);
		}

		static Delegate cb_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_;
#pragma warning disable 0169
		static Delegate GetOnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_Handler ()
		{
			if (cb_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_ == null)
				cb_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_);
			return cb_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_;
		}

		/// <summary>
		/// Both object arguments are resolved to managed wrappers, an Android Canvas and an
		/// ILayoutViewVPage, with DoNotTransfer, so the Java side keeps ownership of both handles.
		/// </summary>
		static void n_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Canvas p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Lormevik.View.ILayoutViewVPage p1 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFPageDisplayed (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_;
		public unsafe void OnPDFPageDisplayed (global::Android.Graphics.Canvas p0, global::Com.Lormevik.View.ILayoutViewVPage p1)
		{
			// The descriptor names android/graphics/Canvas followed by ILayoutView$IVPage and
			// returns void.
			if (id_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_ == IntPtr.Zero)
				id_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_ = JNIEnv.GetMethodID (class_ref, "OnPDFPageDisplayed", "(Landroid/graphics/Canvas;Lcom/lormevik/view/ILayoutView$IVPage;)V");
			JValue* __args = stackalloc JValue [2];
			// Each null argument becomes a zero handle, so Java receives null for it.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_, __args);
		}

		static Delegate cb_OnPDFPageModified_I;
#pragma warning disable 0169
		static Delegate GetOnPDFPageModified_IHandler ()
		{
			if (cb_OnPDFPageModified_I == null)
				cb_OnPDFPageModified_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnPDFPageModified_I);
			return cb_OnPDFPageModified_I;
		}

		/// <summary>
		/// Forwards the int from Java to the listener's OnPDFPageModified unchanged.
		/// </summary>
		static void n_OnPDFPageModified_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFPageModified (p0);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFPageModified_I;
		public unsafe void OnPDFPageModified (int p0)
		{
			// The method ID is resolved on first use against the concrete class in class_ref,
			// using descriptor (I)V.
			if (id_OnPDFPageModified_I == IntPtr.Zero)
				id_OnPDFPageModified_I = JNIEnv.GetMethodID (class_ref, "OnPDFPageModified", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFPageModified_I, __args);
		}

		static Delegate cb_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_;
#pragma warning disable 0169
		static Delegate GetOnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_Handler ()
		{
			if (cb_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_ == null)
				cb_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_);
			return cb_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_;
		}

		/// <summary>
		/// The single object handle is resolved to a managed ILayoutViewVPage before the call; a
		/// Java null yields whatever the runtime lookup returns for a zero handle.
		/// </summary>
		static void n_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lormevik.View.ILayoutViewVPage p0 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFPageRendered (p0);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_;
		public unsafe void OnPDFPageRendered (global::Com.Lormevik.View.ILayoutViewVPage p0)
		{
			if (id_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_ == IntPtr.Zero)
				id_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_ = JNIEnv.GetMethodID (class_ref, "OnPDFPageRendered", "(Lcom/lormevik/view/ILayoutView$IVPage;)V");
			JValue* __args = stackalloc JValue [1];
			// A null page is passed as a zero handle.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_, __args);
		}

		static Delegate cb_OnPDFSearchFinished_Z;
#pragma warning disable 0169
		static Delegate GetOnPDFSearchFinished_ZHandler ()
		{
			if (cb_OnPDFSearchFinished_Z == null)
				cb_OnPDFSearchFinished_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_OnPDFSearchFinished_Z);
			return cb_OnPDFSearchFinished_Z;
		}

		/// <summary>
		/// The Java boolean arrives already converted to a managed bool and is passed straight to
		/// the listener.
		/// </summary>
		static void n_OnPDFSearchFinished_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFSearchFinished (p0);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFSearchFinished_Z;
		public unsafe void OnPDFSearchFinished (bool p0)
		{
			// The descriptor (Z)V takes one boolean; the JValue built below carries it as a Java
			// boolean.
			if (id_OnPDFSearchFinished_Z == IntPtr.Zero)
				id_OnPDFSearchFinished_Z = JNIEnv.GetMethodID (class_ref, "OnPDFSearchFinished", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFSearchFinished_Z, __args);
		}

		static Delegate cb_OnPDFSelectEnd_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnPDFSelectEnd_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFSelectEnd_Ljava_lang_String_ == null)
				cb_OnPDFSelectEnd_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFSelectEnd_Ljava_lang_String_);
			return cb_OnPDFSelectEnd_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string argument and forwards it to OnPDFSelectEnd on the managed
		/// listener.
		/// </summary>
		static void n_OnPDFSelectEnd_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFSelectEnd (p0);
		}
#pragma warning restore 0169

		IntPtr id_OnPDFSelectEnd_Ljava_lang_String_;
		public unsafe void OnPDFSelectEnd (string p0)
		{
			if (id_OnPDFSelectEnd_Ljava_lang_String_ == IntPtr.Zero)
				id_OnPDFSelectEnd_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "OnPDFSelectEnd", "(Ljava/lang/String;)V");
			// Same create, call and delete sequence for the single string as the other string
			// callbacks.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFSelectEnd_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_OnPDFZoomEnd;
#pragma warning disable 0169
		static Delegate GetOnPDFZoomEndHandler ()
		{
			if (cb_OnPDFZoomEnd == null)
				cb_OnPDFZoomEnd = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnPDFZoomEnd);
			return cb_OnPDFZoomEnd;
		}

		/// <summary>
		/// No data crosses for this callback besides the receiver, which is resolved to the managed
		/// listener.
		/// </summary>
		static void n_OnPDFZoomEnd (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFZoomEnd ();
		}
#pragma warning restore 0169

		IntPtr id_OnPDFZoomEnd;
		public unsafe void OnPDFZoomEnd ()
		{
			if (id_OnPDFZoomEnd == IntPtr.Zero)
				id_OnPDFZoomEnd = JNIEnv.GetMethodID (class_ref, "OnPDFZoomEnd", "()V");
			// This invokes the Java method with no argument array, as for the other ()V callbacks.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFZoomEnd);
		}

		static Delegate cb_OnPDFZoomStart;
#pragma warning disable 0169
		static Delegate GetOnPDFZoomStartHandler ()
		{
			if (cb_OnPDFZoomStart == null)
				cb_OnPDFZoomStart = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnPDFZoomStart);
			return cb_OnPDFZoomStart;
		}

		/// <summary>
		/// Last of the argument-less entry points: it resolves the receiver and calls
		/// OnPDFZoomStart on it.
		/// </summary>
		static void n_OnPDFZoomStart (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.ILayoutViewPDFLayoutListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewPDFLayoutListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFZoomStart ();
		}
#pragma warning restore 0169

		IntPtr id_OnPDFZoomStart;
		public unsafe void OnPDFZoomStart ()
		{
			// The method ID is looked up with descriptor ()V on the first call and cached in this
			// instance for later calls.
			if (id_OnPDFZoomStart == IntPtr.Zero)
				id_OnPDFZoomStart = JNIEnv.GetMethodID (class_ref, "OnPDFZoomStart", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnPDFZoomStart);
		}
	}
}
