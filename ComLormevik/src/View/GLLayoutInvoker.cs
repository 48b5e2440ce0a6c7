/*
 * Gives a concrete managed type for Java objects known only as com/lormevik/view/GLLayout. Both of
 * its methods always dispatch virtually to the Java object's own implementation.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View {
	[Register ("com/lormevik/view/GLLayout", DoNotGenerateAcw=true)]
	internal class GLLayoutInvoker : GLLayout {
		public GLLayoutInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Registers under the GLLayout Java class name, so its lookups use GLLayout's signatures.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLLayout", typeof (GLLayoutInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		[Register ("gl_layout", "(FZ)V", "GetGl_layout_FZHandler")]
		public override unsafe void Gl_layout (float p0, bool p1)
		{
			var __a = stackalloc JniArgumentValue [2];
			__a [0] = new JniArgumentValue (p0);
			__a [1] = new JniArgumentValue (p1);
			// Abstract dispatch calls the implementation of the Java object's real class and never
			// calls a managed override.
			_members.InstanceMethods.InvokeAbstractVoidMethod ("gl_layout.(FZ)V", this, __a);
		}

		[Register ("vGetPage", "(II)I", "GetVGetPage_IIHandler")]
		public override unsafe int VGetPage (int p0, int p1)
		{
			var __a = stackalloc JniArgumentValue [2];
			__a [0] = new JniArgumentValue (p0);
			__a [1] = new JniArgumentValue (p1);
			return _members.InstanceMethods.InvokeAbstractInt32Method ("vGetPage.(II)I", this, __a);
		}

	}
}
