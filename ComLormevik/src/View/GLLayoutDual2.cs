/*
 * Wraps the Java class com/lormevik/view/GLLayoutDual2, a GLLayout, so managed code can build it
 * and call its gl_layout and vGetPage methods. The integer constants mirror the Java class's
 * ALIGN_ and SCALE_ fields, with left and right alignment in place of top and bottom. The public
 * constructor converts two managed bool arrays to Java arrays and creates the Java object. It then
 * copies the arrays back, so any values Java writes reach the caller. Each Java method has a
 * managed forwarder and a cached handler with a native entry that sends Java's calls to the
 * managed method. All lookups go through the static _members table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View {
	[Register ("com/lormevik/view/GLLayoutDual2", DoNotGenerateAcw=true)]
	public class GLLayoutDual2 : GLLayout {


		/// <summary>
		/// Named after the Java static field it mirrors, and it must keep the same value. Here
		/// center is 0, left 1 and right 2.
		/// </summary>
		[Register ("ALIGN_CENTER")]
		public const int AlignCenter = 0;


		[Register ("ALIGN_LEFT")]
		public const int AlignLeft = 1;


		[Register ("ALIGN_RIGHT")]
		public const int AlignRight = 2;


		/// <summary>
		/// Scale modes take the values 0 to 3 and mirror the Java SCALE_ fields one for one.
		/// </summary>
		[Register ("SCALE_FIT")]
		public const int ScaleFit = 3;


		[Register ("SCALE_NONE")]
		public const int ScaleNone = 0;


		[Register ("SCALE_SAME_HEIGHT")]
		public const int ScaleSameHeight = 2;


		[Register ("SCALE_SAME_WIDTH")]
		public const int ScaleSameWidth = 1;

		/// <summary>
		/// Caches the JNI class and member IDs for GLLayoutDual2. The constructor and method
		/// signature strings below are looked up in it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLLayoutDual2", typeof (GLLayoutDual2));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the JNI handle of the Java class held in _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected GLLayoutDual2 (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayoutDual2']/constructor[@name='GLLayoutDual2' and count(parameter)=6 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='boolean'] and parameter[5][@type='boolean[]'] and parameter[6][@type='boolean[]']]"
		[Register (".ctor", "(Landroid/content/Context;IIZ[Z[Z)V", "")]
		public unsafe GLLayoutDual2 (global::Android.Content.Context p0, int p1, int p2, bool p3, bool[]? p4, bool[]? p5) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Construction stops here when a Java object is already attached, and no arrays are
			// allocated in that case.
			if (Handle != IntPtr.Zero)
				return;

			// The arrays are converted before the try block, so the finally block always has their
			// references to copy back and delete.
			IntPtr native_p4 = JNIEnv.NewArray (p4);
			IntPtr native_p5 = JNIEnv.NewArray (p5);
			try {
				var __a = stackalloc JniArgumentValue [6];
				__a [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__a [1] = new JniArgumentValue (p1);
				__a [2] = new JniArgumentValue (p2);
				__a [3] = new JniArgumentValue (p3);
				__a [4] = new JniArgumentValue (native_p4);
				__a [5] = new JniArgumentValue (native_p5);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;IIZ[Z[Z)V", GetType (), __a);
				// The new local reference is handed to this instance before FinishCreateInstance
				// runs the Java constructor. For example, a call with p4 = {true, false} passes a
				// two-element Java boolean[] in slot 4.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;IIZ[Z[Z)V", this, __a);
			} finally {
				// Java's edits are copied into p4 first and the local reference is deleted
				// afterward, because the copy reads through that reference. A null p4 skips both
				// steps.
				if (p4 != null) {
					JNIEnv.CopyArray (native_p4, p4);
					JNIEnv.DeleteLocalRef (native_p4);
				}
				if (p5 != null) {
					JNIEnv.CopyArray (native_p5, p5);
					JNIEnv.DeleteLocalRef (native_p5);
				}
				// Keeps p0, p4 and p5 reachable until all JNI work with their handles has ended.
				GC.KeepAlive (p0);
				GC.KeepAlive (p4);
				GC.KeepAlive (p5);
			}
		}

		static Delegate cb_gl_layout_FZ;
#pragma warning disable 0169
		static Delegate GetGl_layout_FZHandler ()
		{
			// The delegate is created once on first request and reused after that.
			if (cb_gl_layout_FZ == null)
				cb_gl_layout_FZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFZ_V) n_Gl_layout_FZ);
			return cb_gl_layout_FZ;
		}

		static void n_Gl_layout_FZ (IntPtr jnienv, IntPtr native__this, float p0, bool p1)
		{
			// Looks up the existing managed peer, leaving ownership of the JNI reference with the
			// caller, and calls the virtual method.
			global::Com.Lormevik.View.GLLayoutDual2 __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayoutDual2> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_layout (p0, p1);
		}
#pragma warning restore 0169

		[Register ("gl_layout", "(FZ)V", "GetGl_layout_FZHandler")]
		public override unsafe void Gl_layout (float p0, bool p1)
		{
			var __a = stackalloc JniArgumentValue [2];
			__a [0] = new JniArgumentValue (p0);
			__a [1] = new JniArgumentValue (p1);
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
			global::Com.Lormevik.View.GLLayoutDual2 __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayoutDual2> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.VGetPage (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Passes both ints to the Java vGetPage and returns its int result.
		/// </summary>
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
