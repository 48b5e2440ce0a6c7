/*
 * Wraps a Java Activity class so managed code can subclass it and call it over JNI. Each Java
 * method appears as a trio: a static Get…Handler that builds and caches a delegate; a static n_
 * method that Java reaches through that delegate, which finds the managed object for the Java
 * reference and calls its virtual method; and the virtual method itself, which calls the Java
 * implementation through the shared _members table. A managed override therefore runs when Java
 * calls the method, and a base call from it reaches the Java body. Two static Java fields and one
 * static Java getter are exposed as static properties that touch Java state on every access.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Reader {
	/// <java-name>com/lormevik/reader/PDFGLViewAct</java-name>
	[global::Android.Runtime.Register ("com/lormevik/reader/PDFGLViewAct", DoNotGenerateAcw=true)]
	public class PDFGLViewAct : global::Android.App.Activity, global::Com.Lormevik.View.ILayoutViewPDFLayoutListener {
		/// <summary>
		/// One cached delegate per callable method, each null until its Get…Handler first runs. The
		/// runtime finds a handler through the name given as the third argument of the matching
		/// Register attribute, so renaming a handler without updating that string breaks the link.
		/// </summary>
		static Delegate cb_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_;
		static Delegate cb_OnPDFBlankTapped;
		static Delegate cb_OnPDFDoubleTapped_FF;
		static Delegate cb_OnPDFLongPressed_FF;
		static Delegate cb_OnPDFOpen3D_Ljava_lang_String_;
		static Delegate cb_OnPDFOpenAttachment_Ljava_lang_String_;
		static Delegate cb_OnPDFOpenJS_Ljava_lang_String_;
		static Delegate cb_OnPDFOpenMovie_Ljava_lang_String_;
		static Delegate cb_OnPDFOpenSound_arrayILjava_lang_String_;
		static Delegate cb_OnPDFOpenURI_Ljava_lang_String_;
		static Delegate cb_OnPDFPageChanged_I;
		static Delegate cb_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_;
		static Delegate cb_OnPDFPageModified_I;
		static Delegate cb_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_;
		static Delegate cb_OnPDFSearchFinished_Z;
		static Delegate cb_OnPDFSelectEnd_Ljava_lang_String_;
		static Delegate cb_OnPDFZoomEnd;
		static Delegate cb_OnPDFZoomStart;
		static Delegate cb_onCreate_Landroid_os_Bundle_;
		static Delegate cb_onRestoreInstanceState_Landroid_os_Bundle_;
		static Delegate cb_onResume;
		static Delegate cb_onSaveInstanceState_Landroid_os_Bundle_;
		/// <summary>
		/// Reads and writes the Java static field on every access; no copy of the value is kept on
		/// the managed side.
		/// </summary>
		[global::Android.Runtime.Register ("ms_tran_doc")]
		protected static global::Com.Lormevik.Pdf.Document MsTranDoc {
			get {
				// The key is the field name, a dot, and its JNI type signature. TransferLocalRef
				// hands the local reference from the field read to GetObject, which takes it over
				// so it is not left open.
				return global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document> (_members.StaticFields.GetObjectValue ("ms_tran_doc.Lcom/lormevik/pdf/Document;").Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				// The local reference made for the store is deleted in the finally block even if
				// the store throws. The Java field holds its own reference to the object, so
				// deleting the local one does not clear the field.
				IntPtr native_val = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.StaticFields.SetValue ("ms_tran_doc.Lcom/lormevik/pdf/Document;", new JniObjectReference (native_val));
				} finally {
					JNIEnv.DeleteLocalRef (native_val);
				}
			}
		}

		/// <summary>
		/// Same pattern as MsTranDoc but for a Java string field; the getter copies the Java string
		/// into a managed string and releases the local reference.
		/// </summary>
		[global::Android.Runtime.Register ("ms_tran_path")]
		protected static string MsTranPath {
			get {
				return JNIEnv.GetString (_members.StaticFields.GetObjectValue ("ms_tran_path.Ljava/lang/String;").Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				// NewString makes a fresh Java string, which is why its local reference has to be
				// deleted after the store.
				IntPtr native_val = JNIEnv.NewString (value);
				try {
					_members.StaticFields.SetValue ("ms_tran_path.Ljava/lang/String;", new JniObjectReference (native_val));
				} finally {
					JNIEnv.DeleteLocalRef (native_val);
				}
			}
		}

		/// <summary>
		/// Handle of the Java class object held by _members, for code that must pass the class
		/// itself through JNI.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Exposes the shared lookup table so the base object machinery resolves fields and methods
		/// against this Java class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Used by the base object runtime to tell this wrapper type apart from managed subclasses
		/// of it.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says whether the wrapper takes over
		/// javaReference and must release it, or leaves it to the caller. GetObject uses this path
		/// when it needs a managed wrapper for a Java instance.
		/// </summary>
		protected PDFGLViewAct (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Lookup table for this Java class: it caches field and method IDs under the
		/// name-and-signature strings used throughout, and every property and Invoke call below
		/// goes through it.
		/// </summary>
		static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/lormevik/reader/PDFGLViewAct", typeof (PDFGLViewAct));

		/// <summary>
		/// Creates a new Java instance; the base call with IntPtr.Zero leaves Handle unset so the
		/// steps below can decide whether a Java object still has to be made.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe PDFGLViewAct () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already set when Java created the object first and is now building its
			// managed peer; making a second Java object here would split the pair, so the
			// constructor stops.
			if (Handle != IntPtr.Zero)
				return;

			// StartCreateInstance is given GetType(), so a managed subclass gets an instance of
			// its own Java class rather than of this one.
			JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The handle is attached before FinishCreateInstance runs the Java constructor, so any
			// callback the Java constructor makes into an overridden method already finds this
			// managed object.
			SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		static Delegate GetOnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_Handler ()
		{
			// Built on first request and reused afterwards; CreateDelegate wraps the n_ method
			// with the runtime's exception handling for calls that come in from Java.
			if (cb_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_ == null)
				cb_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_);
			return cb_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_;
		}

		/// <summary>
		/// Entry point that Java calls through the cached delegate. DoNotTransfer is used because
		/// the references passed in belong to the calling JNI frame, and the wrappers must not
		/// release them.
		/// </summary>
		static void n_OnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A null native_p1 gives a null p1 here, which is passed on unchanged to the virtual
			// method.
			global::Com.Lormevik.Pdf.Page.Annotation p1 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Page.Annotation> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFAnnotTapped (p0, p1);
		}

		/// <summary>
		/// Runs the Java implementation. _members compares the object's runtime type with this
		/// class. For an object of exactly this class, it makes a normal virtual call. For a
		/// managed subclass, it calls this class's Java method nonvirtually, so
		/// base.OnPDFAnnotTapped inside an override does not loop back into that override.
		/// </summary>
		[global::Android.Runtime.Register ("OnPDFAnnotTapped", "(ILcom/lormevik/pdf/Page$Annotation;)V", "GetOnPDFAnnotTapped_ILcom_selmeria_Page_Annotation_Handler")]
		public virtual unsafe void OnPDFAnnotTapped (int p0, global::Com.Lormevik.Pdf.Page.Annotation p1)
		{
			try {
				// Two arguments need two stack slots: slot 0 holds the int by value, slot 1 the
				// object handle.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				// A null annotation becomes IntPtr.Zero, which Java receives as null.
				__args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFAnnotTapped.(ILcom/lormevik/pdf/Page$Annotation;)V", this, __args);
			} finally {
				// Keeps p1 reachable until the Java call returns, so its handle stays valid while
				// Java uses it.
				global::System.GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Handlers with no arguments use the delegate shape that carries only the environment and
		/// the object pointer.
		/// </summary>
		static Delegate GetOnPDFBlankTappedHandler ()
		{
			if (cb_OnPDFBlankTapped == null)
				cb_OnPDFBlankTapped = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnPDFBlankTapped);
			return cb_OnPDFBlankTapped;
		}

		/// <summary>
		/// Nothing to convert besides the object itself, so the call goes straight to the virtual
		/// method.
		/// </summary>
		static void n_OnPDFBlankTapped (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFBlankTapped ();
		}

		[global::Android.Runtime.Register ("OnPDFBlankTapped", "()V", "GetOnPDFBlankTappedHandler")]
		public virtual unsafe void OnPDFBlankTapped ()
		{
			// Null is passed as the argument list because the Java signature ()V takes no
			// arguments.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFBlankTapped.()V", this, null);
		}

		static Delegate GetOnPDFDoubleTapped_FFHandler ()
		{
			if (cb_OnPDFDoubleTapped_FF == null)
				cb_OnPDFDoubleTapped_FF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFF_Z) n_OnPDFDoubleTapped_FF);
			return cb_OnPDFDoubleTapped_FF;
		}

		/// <summary>
		/// The bool that the override returns goes back to Java as the result of its call.
		/// </summary>
		static bool n_OnPDFDoubleTapped_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.OnPDFDoubleTapped (p0, p1);
		}

		[global::Android.Runtime.Register ("OnPDFDoubleTapped", "(FF)Z", "GetOnPDFDoubleTapped_FFHandler")]
		public virtual unsafe bool OnPDFDoubleTapped (float p0, float p1)
		{
			// Both floats are copied by value into the slots; no references are created, so
			// nothing needs releasing afterwards.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			// Returns the Java method's bool result to the managed caller.
			return _members.InstanceMethods.InvokeVirtualBooleanMethod ("OnPDFDoubleTapped.(FF)Z", this, __args);
		}

		static Delegate GetOnPDFLongPressed_FFHandler ()
		{
			if (cb_OnPDFLongPressed_FF == null)
				cb_OnPDFLongPressed_FF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFF_V) n_OnPDFLongPressed_FF);
			return cb_OnPDFLongPressed_FF;
		}

		/// <summary>
		/// Same shape as the double-tap path but with no result to hand back to Java.
		/// </summary>
		static void n_OnPDFLongPressed_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFLongPressed (p0, p1);
		}

		[global::Android.Runtime.Register ("OnPDFLongPressed", "(FF)V", "GetOnPDFLongPressed_FFHandler")]
		public virtual unsafe void OnPDFLongPressed (float p0, float p1)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFLongPressed.(FF)V", this, __args);
		}

		static Delegate GetOnPDFOpen3D_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFOpen3D_Ljava_lang_String_ == null)
				cb_OnPDFOpen3D_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFOpen3D_Ljava_lang_String_);
			return cb_OnPDFOpen3D_Ljava_lang_String_;
		}

		static void n_OnPDFOpen3D_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java string is copied into a managed string; the incoming local reference is
			// left to the JNI frame.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpen3D (p0);
		}

		[global::Android.Runtime.Register ("OnPDFOpen3D", "(Ljava/lang/String;)V", "GetOnPDFOpen3D_Ljava_lang_String_Handler")]
		public virtual unsafe void OnPDFOpen3D (string p0)
		{
			// A new Java string is made from p0 for the call, and its local reference is freed in
			// the finally block; otherwise repeated calls would pile references into the limited
			// local reference table.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFOpen3D.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetOnPDFOpenAttachment_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFOpenAttachment_Ljava_lang_String_ == null)
				cb_OnPDFOpenAttachment_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFOpenAttachment_Ljava_lang_String_);
			return cb_OnPDFOpenAttachment_Ljava_lang_String_;
		}

		static void n_OnPDFOpenAttachment_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpenAttachment (p0);
		}

		[global::Android.Runtime.Register ("OnPDFOpenAttachment", "(Ljava/lang/String;)V", "GetOnPDFOpenAttachment_Ljava_lang_String_Handler")]
		public virtual unsafe void OnPDFOpenAttachment (string p0)
		{
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFOpenAttachment.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Follows the same string path as OnPDFOpen3D: copy in on entry from Java, new Java string
		/// and delete on the way out.
		/// </summary>
		static Delegate GetOnPDFOpenJS_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFOpenJS_Ljava_lang_String_ == null)
				cb_OnPDFOpenJS_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFOpenJS_Ljava_lang_String_);
			return cb_OnPDFOpenJS_Ljava_lang_String_;
		}

		static void n_OnPDFOpenJS_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpenJS (p0);
		}

		[global::Android.Runtime.Register ("OnPDFOpenJS", "(Ljava/lang/String;)V", "GetOnPDFOpenJS_Ljava_lang_String_Handler")]
		public virtual unsafe void OnPDFOpenJS (string p0)
		{
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFOpenJS.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetOnPDFOpenMovie_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFOpenMovie_Ljava_lang_String_ == null)
				cb_OnPDFOpenMovie_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFOpenMovie_Ljava_lang_String_);
			return cb_OnPDFOpenMovie_Ljava_lang_String_;
		}

		static void n_OnPDFOpenMovie_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpenMovie (p0);
		}

		[global::Android.Runtime.Register ("OnPDFOpenMovie", "(Ljava/lang/String;)V", "GetOnPDFOpenMovie_Ljava_lang_String_Handler")]
		public virtual unsafe void OnPDFOpenMovie (string p0)
		{
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFOpenMovie.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetOnPDFOpenSound_arrayILjava_lang_String_Handler ()
		{
			if (cb_OnPDFOpenSound_arrayILjava_lang_String_ == null)
				cb_OnPDFOpenSound_arrayILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnPDFOpenSound_arrayILjava_lang_String_);
			return cb_OnPDFOpenSound_arrayILjava_lang_String_;
		}

		/// <summary>
		/// Java passes an int array and a string; the array is copied into managed memory, the
		/// override runs, then its contents are copied back.
		/// </summary>
		static void n_OnPDFOpenSound_arrayILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetArray copies the Java int array into a new managed int[], so writes made by the
			// override do not reach Java on their own.
			int[] p0 = (int[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (int));
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpenSound (p0, p1);
			// Copies the managed array back into the Java array so the Java caller sees the
			// override's edits; for example, for {1, 2}, an override that sets p0[0] = 5 leaves
			// the Java array as {5, 2}. Skipped when the array is null.
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}

		[global::Android.Runtime.Register ("OnPDFOpenSound", "([ILjava/lang/String;)V", "GetOnPDFOpenSound_arrayILjava_lang_String_Handler")]
		public virtual unsafe void OnPDFOpenSound (int[] p0, string p1)
		{
			// Both the array and the string become new Java objects whose local references the
			// finally block frees.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (native_p1);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFOpenSound.([ILjava/lang/String;)V", this, __args);
			} finally {
				// After the Java call, the Java array's contents are copied back into p0 so that
				// writes made on the Java side show up in the caller's array. When p0 is null,
				// both the copy and the delete are skipped.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				// The string reference is deleted whether or not an array was passed.
				JNIEnv.DeleteLocalRef (native_p1);
				// Keeps p0 reachable until the copy-back has finished.
				global::System.GC.KeepAlive (p0);
			}
		}

		static Delegate GetOnPDFOpenURI_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFOpenURI_Ljava_lang_String_ == null)
				cb_OnPDFOpenURI_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFOpenURI_Ljava_lang_String_);
			return cb_OnPDFOpenURI_Ljava_lang_String_;
		}

		static void n_OnPDFOpenURI_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFOpenURI (p0);
		}

		[global::Android.Runtime.Register ("OnPDFOpenURI", "(Ljava/lang/String;)V", "GetOnPDFOpenURI_Ljava_lang_String_Handler")]
		public virtual unsafe void OnPDFOpenURI (string p0)
		{
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFOpenURI.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate GetOnPDFPageChanged_IHandler ()
		{
			if (cb_OnPDFPageChanged_I == null)
				cb_OnPDFPageChanged_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnPDFPageChanged_I);
			return cb_OnPDFPageChanged_I;
		}

		/// <summary>
		/// The int goes straight through; primitive arguments need no conversion or reference
		/// handling.
		/// </summary>
		static void n_OnPDFPageChanged_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFPageChanged (p0);
		}

		[global::Android.Runtime.Register ("OnPDFPageChanged", "(I)V", "GetOnPDFPageChanged_IHandler")]
		public virtual unsafe void OnPDFPageChanged (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFPageChanged.(I)V", this, __args);
		}

		static Delegate GetOnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_Handler ()
		{
			if (cb_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_ == null)
				cb_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_);
			return cb_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_;
		}

		/// <summary>
		/// Both object arguments are resolved with DoNotTransfer; either comes through as null if
		/// Java passed null.
		/// </summary>
		static void n_OnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Canvas p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Lormevik.View.ILayoutViewVPage p1 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFPageDisplayed (p0, p1);
		}

		[global::Android.Runtime.Register ("OnPDFPageDisplayed", "(Landroid/graphics/Canvas;Lcom/lormevik/view/ILayoutView$IVPage;)V", "GetOnPDFPageDisplayed_Landroid_graphics_Canvas_Lcom_lormevik_view_ILayoutView_IVPage_Handler")]
		public virtual unsafe void OnPDFPageDisplayed (global::Android.Graphics.Canvas p0, global::Com.Lormevik.View.ILayoutViewVPage p1)
		{
			// Each object becomes its handle, or IntPtr.Zero when null, and both are kept alive in
			// the finally block until the Java call has returned.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFPageDisplayed.(Landroid/graphics/Canvas;Lcom/lormevik/view/ILayoutView$IVPage;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		static Delegate GetOnPDFPageModified_IHandler ()
		{
			if (cb_OnPDFPageModified_I == null)
				cb_OnPDFPageModified_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnPDFPageModified_I);
			return cb_OnPDFPageModified_I;
		}

		static void n_OnPDFPageModified_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFPageModified (p0);
		}

		[global::Android.Runtime.Register ("OnPDFPageModified", "(I)V", "GetOnPDFPageModified_IHandler")]
		public virtual unsafe void OnPDFPageModified (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFPageModified.(I)V", this, __args);
		}

		static Delegate GetOnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_Handler ()
		{
			if (cb_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_ == null)
				cb_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_);
			return cb_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_;
		}

		/// <summary>
		/// p0 is fetched as the interface type, so GetObject returns a wrapper that implements
		/// ILayoutViewVPage for the Java object.
		/// </summary>
		static void n_OnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Lormevik.View.ILayoutViewVPage p0 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.ILayoutViewVPage> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFPageRendered (p0);
		}

		[global::Android.Runtime.Register ("OnPDFPageRendered", "(Lcom/lormevik/view/ILayoutView$IVPage;)V", "GetOnPDFPageRendered_Lcom_lormevik_view_ILayoutView_IVPage_Handler")]
		public virtual unsafe void OnPDFPageRendered (global::Com.Lormevik.View.ILayoutViewVPage p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFPageRendered.(Lcom/lormevik/view/ILayoutView$IVPage;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		static Delegate GetOnPDFSearchFinished_ZHandler ()
		{
			if (cb_OnPDFSearchFinished_Z == null)
				cb_OnPDFSearchFinished_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_OnPDFSearchFinished_Z);
			return cb_OnPDFSearchFinished_Z;
		}

		/// <summary>
		/// A JNI boolean arrives already marshalled as a managed bool.
		/// </summary>
		static void n_OnPDFSearchFinished_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFSearchFinished (p0);
		}

		[global::Android.Runtime.Register ("OnPDFSearchFinished", "(Z)V", "GetOnPDFSearchFinished_ZHandler")]
		public virtual unsafe void OnPDFSearchFinished (bool p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFSearchFinished.(Z)V", this, __args);
		}

		static Delegate GetOnPDFSelectEnd_Ljava_lang_String_Handler ()
		{
			if (cb_OnPDFSelectEnd_Ljava_lang_String_ == null)
				cb_OnPDFSelectEnd_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnPDFSelectEnd_Ljava_lang_String_);
			return cb_OnPDFSelectEnd_Ljava_lang_String_;
		}

		static void n_OnPDFSelectEnd_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFSelectEnd (p0);
		}

		[global::Android.Runtime.Register ("OnPDFSelectEnd", "(Ljava/lang/String;)V", "GetOnPDFSelectEnd_Ljava_lang_String_Handler")]
		public virtual unsafe void OnPDFSelectEnd (string p0)
		{
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFSelectEnd.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Zoom start and end take no arguments, so their delegates and calls carry only the
		/// environment and the object.
		/// </summary>
		static Delegate GetOnPDFZoomEndHandler ()
		{
			if (cb_OnPDFZoomEnd == null)
				cb_OnPDFZoomEnd = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnPDFZoomEnd);
			return cb_OnPDFZoomEnd;
		}

		static void n_OnPDFZoomEnd (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFZoomEnd ();
		}

		[global::Android.Runtime.Register ("OnPDFZoomEnd", "()V", "GetOnPDFZoomEndHandler")]
		public virtual unsafe void OnPDFZoomEnd ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFZoomEnd.()V", this, null);
		}

		static Delegate GetOnPDFZoomStartHandler ()
		{
			if (cb_OnPDFZoomStart == null)
				cb_OnPDFZoomStart = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnPDFZoomStart);
			return cb_OnPDFZoomStart;
		}

		static void n_OnPDFZoomStart (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPDFZoomStart ();
		}

		[global::Android.Runtime.Register ("OnPDFZoomStart", "()V", "GetOnPDFZoomStartHandler")]
		public virtual unsafe void OnPDFZoomStart ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("OnPDFZoomStart.()V", this, null);
		}

		/// <summary>
		/// The lifecycle methods below override Activity members and are registered under the Java
		/// lower-case names such as onCreate; the Java name in Register must match exactly or Java
		/// will not route the call here.
		/// </summary>
		static Delegate GetOnCreate_Landroid_os_Bundle_Handler ()
		{
			if (cb_onCreate_Landroid_os_Bundle_ == null)
				cb_onCreate_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnCreate_Landroid_os_Bundle_);
			return cb_onCreate_Landroid_os_Bundle_;
		}

		static void n_OnCreate_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Android's call to onCreate on the Java object arrives here and runs the managed
			// OnCreate, so a subclass's override runs when Android calls onCreate.
			__this.OnCreate (p0);
		}

		/// <summary>
		/// The Bundle is passed as its handle, or IntPtr.Zero when null. A subclass calling
		/// base.OnCreate reaches this class's Java onCreate through the nonvirtual dispatch
		/// described for OnPDFAnnotTapped.
		/// </summary>
		[global::Android.Runtime.Register ("onCreate", "(Landroid/os/Bundle;)V", "GetOnCreate_Landroid_os_Bundle_Handler")]
		protected override unsafe void OnCreate (global::Android.OS.Bundle p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onCreate.(Landroid/os/Bundle;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		static Delegate GetOnRestoreInstanceState_Landroid_os_Bundle_Handler ()
		{
			if (cb_onRestoreInstanceState_Landroid_os_Bundle_ == null)
				cb_onRestoreInstanceState_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnRestoreInstanceState_Landroid_os_Bundle_);
			return cb_onRestoreInstanceState_Landroid_os_Bundle_;
		}

		static void n_OnRestoreInstanceState_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnRestoreInstanceState (p0);
		}

		/// <summary>
		/// Same bundle handling as OnCreate; Android passes the state saved earlier through
		/// OnSaveInstanceState.
		/// </summary>
		[global::Android.Runtime.Register ("onRestoreInstanceState", "(Landroid/os/Bundle;)V", "GetOnRestoreInstanceState_Landroid_os_Bundle_Handler")]
		protected override unsafe void OnRestoreInstanceState (global::Android.OS.Bundle p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onRestoreInstanceState.(Landroid/os/Bundle;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		static Delegate GetOnResumeHandler ()
		{
			if (cb_onResume == null)
				cb_onResume = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnResume);
			return cb_onResume;
		}

		static void n_OnResume (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnResume ();
		}

		[global::Android.Runtime.Register ("onResume", "()V", "GetOnResumeHandler")]
		protected override unsafe void OnResume ()
		{
			// No arguments, so the call passes null for the argument list; dispatch works as in
			// the other overrides.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onResume.()V", this, null);
		}

		static Delegate GetOnSaveInstanceState_Landroid_os_Bundle_Handler ()
		{
			if (cb_onSaveInstanceState_Landroid_os_Bundle_ == null)
				cb_onSaveInstanceState_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnSaveInstanceState_Landroid_os_Bundle_);
			return cb_onSaveInstanceState_Landroid_os_Bundle_;
		}

		static void n_OnSaveInstanceState_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lormevik.Reader.PDFGLViewAct __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Reader.PDFGLViewAct> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnSaveInstanceState (p0);
		}

		/// <summary>
		/// p0 and the Java side refer to the same Java bundle, so entries the Java implementation
		/// writes are visible through p0 after the call.
		/// </summary>
		[global::Android.Runtime.Register ("onSaveInstanceState", "(Landroid/os/Bundle;)V", "GetOnSaveInstanceState_Landroid_os_Bundle_Handler")]
		protected override unsafe void OnSaveInstanceState (global::Android.OS.Bundle p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onSaveInstanceState.(Landroid/os/Bundle;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Static property backed by a Java static method. Each read makes a fresh JNI call and
		/// nothing is cached, so the value reflects the Java state at that moment.
		/// </summary>
		public static unsafe int FileState {
			# pragma warning disable 0109
			// The Register attribute sits on the getter because the Java side exposes a method,
			// getFileState, rather than a field. The empty third argument means there is no
			// handler, so Java has no route into managed code through it.
			[global::Android.Runtime.Register ("getFileState", "()I", "")]
			get {
			# pragma warning restore 0109
				// Key under which _members finds and caches the static method ID.
				const string __id = "getFileState.()I";
				try {
					var __rm = _members.StaticMethods.InvokeInt32Method (__id, null);
					return __rm;
				} finally {
				}
			}
		}
	}
}
