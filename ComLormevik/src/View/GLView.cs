/*
 * Wraps two Java classes, GLReflowBlock and GLReflowCanvas, so managed code can create them and
 * call their methods through JNI, and so Java can call back into managed overrides.
 * Managed-to-Java calls go through one static JniPeerMembers per class, which finds each Java
 * method by its name and signature string. Java-to-managed calls enter through the static n_
 * methods. Each n_ method is reached through a delegate that its Get...Handler method builds once
 * and caches in a static field. Every wrapper keeps its object arguments alive until the JNI call
 * returns, so their handles stay valid during the call.
 */
using System;
using Android.Runtime;
using Java.Interop;

#nullable restore

namespace Com.Lormevik.View {
	/// <summary>
	/// Managed peer of the Java class com/lormevik/view/GLReflowBlock. DoNotGenerateAcw tells the
	/// Android build not to emit a Java wrapper class for this type, so the Java class has to exist
	/// already in the app.
	/// </summary>
	[global::Android.Runtime.Register ("com/lormevik/view/GLReflowBlock", DoNotGenerateAcw=true)]
	public class GLReflowBlock : global::Java.Lang.Object {
		/// <summary>
		/// Holds the delegate for the Java destroy() callback. It stays null until
		/// GetDestroyHandler first runs, and the same delegate is reused after that.
		/// </summary>
		static Delegate? cb_destroy;
#pragma warning disable 0169
		/// <summary>
		/// Named by the Register attribute on Destroy. The runtime calls it when a managed subclass
		/// overrides Destroy, so that Java calls to destroy() land in n_Destroy.
		/// </summary>
		static Delegate GetDestroyHandler ()
		{
			if (cb_destroy == null)
				cb_destroy = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Destroy);
			return cb_destroy;
		}

		/// <summary>
		/// Entry point from Java. It looks up the managed peer for the Java this without taking
		/// ownership of the reference, which stays with the caller. It then calls Destroy
		/// virtually, so a managed override runs if one exists.
		/// </summary>
		static void n_Destroy (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Destroy ();
		}
#pragma warning restore 0169

		static Delegate? cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_;
#pragma warning disable 0169
		static Delegate GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Handler ()
		{
			if (cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_ == null)
				cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_);
			return cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_;
		}

		/// <summary>
		/// Converts the GL10 reference to its managed interface wrapper as well as this, and passes
		/// it to the possibly overridden Gl_close.
		/// </summary>
		static void n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_close (p0);
		}
#pragma warning restore 0169

		static Delegate? cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_III;
#pragma warning disable 0169
		static Delegate GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_IIIHandler ()
		{
			if (cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_III == null)
				cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_III = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIII_V) n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_III);
			return cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_III;
		}

		/// <summary>
		/// Only the GL10 argument needs converting; the three ints cross JNI unchanged.
		/// </summary>
		static void n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_III (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_draw (p0, p1, p2, p3);
		}
#pragma warning restore 0169

		static Delegate? cb_gl_in_range_II;
#pragma warning disable 0169
		static Delegate GetGl_in_range_IIHandler ()
		{
			if (cb_gl_in_range_II == null)
				cb_gl_in_range_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_Z) n_Gl_in_range_II);
			return cb_gl_in_range_II;
		}

		/// <summary>
		/// The bool from Gl_in_range is handed straight back to Java as the jboolean result.
		/// </summary>
		static bool n_Gl_in_range_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var __ret = __this.Gl_in_range (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		static Delegate? cb_render;
#pragma warning disable 0169
		static Delegate GetRenderHandler ()
		{
			if (cb_render == null)
				cb_render = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_Render);
			return cb_render;
		}

		/// <summary>
		/// Same pattern as the other boolean callbacks: find the peer, dispatch virtually and
		/// return its result.
		/// </summary>
		static bool n_Render (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var __ret = __this.Render ();
			return __ret;
		}
#pragma warning restore 0169

		static Delegate? cb_render_cancel;
#pragma warning disable 0169
		static Delegate GetRender_cancelHandler ()
		{
			if (cb_render_cancel == null)
				cb_render_cancel = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_Render_cancel);
			return cb_render_cancel;
		}

		/// <summary>
		/// Routes Java calls to render_cancel() into Render_cancel, including a managed override if
		/// one exists.
		/// </summary>
		static bool n_Render_cancel (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var __ret = __this.Render_cancel ();
			return __ret;
		}
#pragma warning restore 0169

		static Delegate? cb_render_start;
#pragma warning disable 0169
		static Delegate GetRender_startHandler ()
		{
			if (cb_render_start == null)
				cb_render_start = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_Render_start);
			return cb_render_start;
		}

		/// <summary>
		/// Routes Java calls to render_start() into Render_start, including a managed override if
		/// one exists.
		/// </summary>
		static bool n_Render_start (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var __ret = __this.Render_start ();
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-class JNI lookup bound to the Java class name. Every string passed to its Invoke and
		/// CreateInstance calls must match the Java method name and signature exactly, for example
		/// "render.()Z", or the method lookup fails at run time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLReflowBlock", typeof (GLReflowBlock));
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType let the invoke helpers tell an instance of exactly this
		/// type from a managed subclass. A call made from a subclass override then reaches the Java
		/// implementation instead of looping back into managed code.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Raw JNI handle of the Java class. It comes from the same _members lookup that the
		/// instance methods use.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists. transfer says whether
		/// this wrapper takes over the given JNI reference.
		/// </summary>
		protected GLReflowBlock (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Creates a new Java GLReflowBlock from a Page and four ints. A null Page is passed to
		/// Java as a null reference.
		/// </summary>
		[Register (".ctor", "(Lcom/lormevik/pdf/Page;IIII)V", "")]
		public unsafe GLReflowBlock (global::Com.Lormevik.Pdf.Page? p0, int p1, int p2, int p3, int p4) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle can already be set at this point, for example when the runtime is
			// activating the object from Java. In that case no second Java instance is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (p3);
				__args [4] = new JniArgumentValue (p4);
				// Creation happens in two steps. StartCreateInstance allocates the Java object,
				// and SetHandle takes ownership of the local reference. Only then does
				// FinishCreateInstance run the Java constructor, so this wrapper is already bound
				// when the constructor calls back into it.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/lormevik/pdf/Page;IIII)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/lormevik/pdf/Page;IIII)V", this, __args);
			} finally {
				// Keeps p0 reachable until the Java constructor has returned, so its handle stays
				// valid during the call.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Copies p0 into a new Java byte array and calls the static Java create_buf. The returned
		/// ByteBuffer wrapper takes ownership of the local reference.
		/// </summary>
		[Register ("create_buf", "([B)Ljava/nio/ByteBuffer;", "")]
		protected static unsafe global::Java.Nio.ByteBuffer? Create_buf (byte[]? p0)
		{
			var native_p0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("create_buf.([B)Ljava/nio/ByteBuffer;", __args);
				return global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// After the call, the Java array contents are copied back into p0, so any writes
				// made by Java show up in the managed array, and then the temporary local
				// reference is deleted. When p0 is null, both steps are skipped.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Same flow as the byte[] overload, but with a Java int[] and an IntBuffer result. Only
		/// the "[I" signature tells the two overloads apart on the Java side.
		/// </summary>
		[Register ("create_buf", "([I)Ljava/nio/IntBuffer;", "")]
		protected static unsafe global::Java.Nio.IntBuffer? Create_buf (int[]? p0)
		{
			var native_p0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("create_buf.([I)Ljava/nio/IntBuffer;", __args);
				return global::Java.Lang.Object.GetObject<global::Java.Nio.IntBuffer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Copies any changes made by Java back into p0 and releases the temporary Java
				// array. Both steps are skipped for null input.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Calls Java destroy() through virtual JNI dispatch. The third Register argument links
		/// this method to GetDestroyHandler for managed overrides.
		/// </summary>
		[Register ("destroy", "()V", "GetDestroyHandler")]
		public virtual unsafe void Destroy ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("destroy.()V", this, null);
		}

		/// <summary>
		/// A null GL10 is sent to Java as a null reference. The wrapper does not check for null
		/// itself.
		/// </summary>
		[Register ("gl_close", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Handler")]
		public virtual unsafe void Gl_close (global::Javax.Microedition.Khronos.Opengles.IGL10? p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("gl_close.(Ljavax/microedition/khronos/opengles/GL10;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Forwards the GL10 and the three ints in the order the Java signature "(GL10;III)V"
		/// expects.
		/// </summary>
		[Register ("gl_draw", "(Ljavax/microedition/khronos/opengles/GL10;III)V", "GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_IIIHandler")]
		public virtual unsafe void Gl_draw (global::Javax.Microedition.Khronos.Opengles.IGL10? p0, int p1, int p2, int p3)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (p3);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("gl_draw.(Ljavax/microedition/khronos/opengles/GL10;III)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Returns whatever boolean the Java gl_in_range gives for the two ints. What true means is
		/// decided on the Java side.
		/// </summary>
		[Register ("gl_in_range", "(II)Z", "GetGl_in_range_IIHandler")]
		public virtual unsafe bool Gl_in_range (int p0, int p1)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("gl_in_range.(II)Z", this, __args);
			return __rm;
		}

		/// <summary>
		/// The Java result is returned unchanged. render_start, render and render_cancel all follow
		/// this pattern with no arguments.
		/// </summary>
		[Register ("render", "()Z", "GetRenderHandler")]
		public virtual unsafe bool Render ()
		{
			var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("render.()Z", this, null);
			return __rm;
		}

		/// <summary>
		/// Passes through the boolean from Java render_cancel(). No state is kept on the managed
		/// side.
		/// </summary>
		[Register ("render_cancel", "()Z", "GetRender_cancelHandler")]
		public virtual unsafe bool Render_cancel ()
		{
			var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("render_cancel.()Z", this, null);
			return __rm;
		}

		/// <summary>
		/// Passes through the boolean from Java render_start(). Any required order among
		/// render_start, render and render_cancel is enforced by the Java class, not here.
		/// </summary>
		[Register ("render_start", "()Z", "GetRender_startHandler")]
		public virtual unsafe bool Render_start ()
		{
			var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("render_start.()Z", this, null);
			return __rm;
		}

	}

	/// <summary>
	/// Managed peer of com/lormevik/view/GLReflowCanvas. It follows the same two-way JNI pattern as
	/// GLReflowBlock, with its calls taking a GLThread along with the GL10.
	/// </summary>
	[global::Android.Runtime.Register ("com/lormevik/view/GLReflowCanvas", DoNotGenerateAcw=true)]
	public class GLReflowCanvas : global::Java.Lang.Object {
		/// <summary>
		/// Connector for the Java getHeight() method. It routes Java calls into the Height property
		/// getter, so a managed subclass can override that getter.
		/// </summary>
		static Delegate? cb_getHeight;
#pragma warning disable 0169
		static Delegate GetGetHeightHandler ()
		{
			if (cb_getHeight == null)
				cb_getHeight = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHeight);
			return cb_getHeight;
		}

		static int n_GetHeight (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowCanvas> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var __ret = __this.Height;
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Connector for the Java getWidth() method. It routes Java calls into the Width property
		/// getter.
		/// </summary>
		static Delegate? cb_getWidth;
#pragma warning disable 0169
		static Delegate GetGetWidthHandler ()
		{
			if (cb_getWidth == null)
				cb_getWidth = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetWidth);
			return cb_getWidth;
		}

		static int n_GetWidth (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowCanvas> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var __ret = __this.Width;
			return __ret;
		}
#pragma warning restore 0169

		static Delegate? cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_;
#pragma warning disable 0169
		static Delegate GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_Handler ()
		{
			if (cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_ == null)
				cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_);
			return cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_;
		}

		/// <summary>
		/// Converts both the GL10 and the GLThread references to managed wrappers before calling
		/// Gl_close.
		/// </summary>
		static void n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowCanvas> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			var p1 = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLThread> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_close (p0, p1);
		}
#pragma warning restore 0169

		static Delegate? cb_gl_destroy;
#pragma warning disable 0169
		static Delegate GetGl_destroyHandler ()
		{
			if (cb_gl_destroy == null)
				cb_gl_destroy = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Gl_destroy);
			return cb_gl_destroy;
		}

		/// <summary>
		/// Callback with no arguments: it only resolves the peer and calls Gl_destroy.
		/// </summary>
		static void n_Gl_destroy (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowCanvas> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_destroy ();
		}
#pragma warning restore 0169

		static Delegate? cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III;
#pragma warning disable 0169
		static Delegate GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_IIIHandler ()
		{
			if (cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III == null)
				cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLIII_V) n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III);
			return cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III;
		}

		/// <summary>
		/// Two object arguments are converted here; the three ints after them pass through
		/// unchanged.
		/// </summary>
		static void n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2, int p3, int p4)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLReflowCanvas> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			var p1 = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLThread> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_draw (p0, p1, p2, p3, p4);
		}
#pragma warning restore 0169

		/// <summary>
		/// JNI lookup for GLReflowCanvas. Its method strings must match the Java signatures
		/// exactly, as for GLReflowBlock.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLReflowCanvas", typeof (GLReflowCanvas));
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Raw JNI handle of the GLReflowCanvas Java class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Wraps an existing Java GLReflowCanvas reference according to transfer.
		/// </summary>
		protected GLReflowCanvas (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Creates a Java GLReflowCanvas from a Document, an int, a float and three more ints. The
		/// float stays a JNI float, matching the F in the signature.
		/// </summary>
		[Register (".ctor", "(Lcom/lormevik/pdf/Document;IFIII)V", "")]
		public unsafe GLReflowCanvas (global::Com.Lormevik.Pdf.Document? p0, int p1, float p2, int p3, int p4, int p5) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips Java creation when a handle is already bound, so one managed object never ends
			// up with two Java instances.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (p3);
				__args [4] = new JniArgumentValue (p4);
				__args [5] = new JniArgumentValue (p5);
				// Binds the handle before the Java constructor runs, in the same two-step way as
				// the GLReflowBlock constructor.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/lormevik/pdf/Document;IFIII)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/lormevik/pdf/Document;IFIII)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Either argument can be null and is then passed as a null Java reference. Both are kept
		/// alive until the call returns.
		/// </summary>
		[Register ("gl_close", "(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V", "GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_Handler")]
		public virtual unsafe void Gl_close (global::Javax.Microedition.Khronos.Opengles.IGL10? p0, global::Com.Lormevik.View.GLThread? p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("gl_close.(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Calls Java gl_destroy() with no arguments.
		/// </summary>
		[Register ("gl_destroy", "()V", "GetGl_destroyHandler")]
		public virtual unsafe void Gl_destroy ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("gl_destroy.()V", this, null);
		}

		/// <summary>
		/// Argument order must follow "(GL10;GLThread;III)V": the GL10, then the GLThread, then the
		/// three ints.
		/// </summary>
		[Register ("gl_draw", "(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;III)V", "GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_IIIHandler")]
		public virtual unsafe void Gl_draw (global::Javax.Microedition.Khronos.Opengles.IGL10? p0, global::Com.Lormevik.View.GLThread? p1, int p2, int p3, int p4)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (p3);
				__args [4] = new JniArgumentValue (p4);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("gl_draw.(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;III)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath property reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLReflowCanvas']/property[@name='Height']/getter"
		public virtual unsafe int Height {
			// The Register attribute sits on the getter, so getHeight() is bound to the accessor
			// rather than to the property as a whole.
			[Register ("getHeight", "()I", "GetGetHeightHandler")]
			get {
				// Each read makes a fresh JNI call; the value is not cached on the managed side.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method ("getHeight.()I", this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath property reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLReflowCanvas']/property[@name='Width']/getter"
		public virtual unsafe int Width {
			// Bound to Java getWidth() in the same way as Height.
			[Register ("getWidth", "()I", "GetGetWidthHandler")]
			get {
				// Reads the width from Java on every access.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method ("getWidth.()I", this, null);
				return __rm;
			}
		}

	}
}
