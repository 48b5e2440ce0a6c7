/*
 * Wraps the Java class com/lormevik/view/GLLayoutHorz, a GLLayout, so managed code can create it
 * from a context and two flags and then call its gl_layout and vGetPage methods. The public
 * constructor creates the Java object and binds its handle to this instance, while the protected
 * constructor adopts a handle that already exists. Each Java method has a managed forwarder that
 * calls it through JNI. It also has a cached static handler and a native entry that send Java's
 * calls back to the managed method, so overrides take effect. All of these use the shared _members
 * table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View {
	[Register ("com/lormevik/view/GLLayoutHorz", DoNotGenerateAcw=true)]
	public class GLLayoutHorz : GLLayout {

		/// <summary>
		/// Holds the JNI class and member IDs for GLLayoutHorz. Signature strings such as
		/// "(Landroid/content/Context;ZZ)V" must match the Java declarations exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLLayoutHorz", typeof (GLLayoutHorz));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType let the runtime separate this exact type from managed
		/// subclasses when it dispatches virtual calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected GLLayoutHorz (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayoutHorz']/constructor[@name='GLLayoutHorz' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='boolean'] and parameter[3][@type='boolean']]"
		[Register (".ctor", "(Landroid/content/Context;ZZ)V", "")]
		public unsafe GLLayoutHorz (global::Android.Content.Context p0, bool p1, bool p2) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means a Java object exists, so no new one is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				var __a = stackalloc JniArgumentValue [3];
				// A null context is sent as a zero handle, and both bools follow in order.
				__a [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__a [1] = new JniArgumentValue (p1);
				__a [2] = new JniArgumentValue (p2);
				// The object is created for GetType(), then SetHandle takes over the local
				// reference before FinishCreateInstance runs the Java constructor.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;ZZ)V", GetType (), __a);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;ZZ)V", this, __a);
			} finally {
				// p0 stays alive until Java has finished with its handle.
				GC.KeepAlive (p0);
			}
		}

		static Delegate cb_gl_layout_FZ;
#pragma warning disable 0169
		static Delegate GetGl_layout_FZHandler ()
		{
			// The delegate is created once and then cached.
			if (cb_gl_layout_FZ == null)
				cb_gl_layout_FZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFZ_V) n_Gl_layout_FZ);
			return cb_gl_layout_FZ;
		}

		static void n_Gl_layout_FZ (IntPtr jnienv, IntPtr native__this, float p0, bool p1)
		{
			// Finds the managed peer without taking over the JNI reference and calls the virtual
			// method, so an override handles Java's call.
			global::Com.Lormevik.View.GLLayoutHorz __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayoutHorz> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_layout (p0, p1);
		}
#pragma warning restore 0169

		[Register ("gl_layout", "(FZ)V", "GetGl_layout_FZHandler")]
		public override unsafe void Gl_layout (float p0, bool p1)
		{
			var __a = stackalloc JniArgumentValue [2];
			__a [0] = new JniArgumentValue (p0);
			__a [1] = new JniArgumentValue (p1);
			// Passes the float and the bool in the order the (FZ)V signature requires.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("gl_layout.(FZ)V", this, __a);
		}

		static Delegate cb_vGetPage_II;
#pragma warning disable 0169
		static Delegate GetVGetPage_IIHandler ()
		{
			if (cb_vGetPage_II == null)
				cb_vGetPage_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_I) n_VGetPage_II);
			return cb_vGetPage_II;
		}

		static int n_VGetPage_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Lormevik.View.GLLayoutHorz __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayoutHorz> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.VGetPage (p0, p1);
		}
#pragma warning restore 0169

		[Register ("vGetPage", "(II)I", "GetVGetPage_IIHandler")]
		public override unsafe int VGetPage (int p0, int p1)
		{
			var __a = stackalloc JniArgumentValue [2];
			__a [0] = new JniArgumentValue (p0);
			__a [1] = new JniArgumentValue (p1);
			return _members.InstanceMethods.InvokeVirtualInt32Method ("vGetPage.(II)I", this, __a);
		}

	}
}
