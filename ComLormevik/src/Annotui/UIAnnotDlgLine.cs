/*
 * Managed peer for the Java class com/lormevik/annotui/UIAnnotDlgLine, another UIAnnotDlg
 * subclass. It has a separate JNI member table and a constructor that creates the Java object from
 * a Context.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;


namespace Com.Lormevik.Annotui {
	[global::Android.Runtime.Register ("com/lormevik/annotui/UIAnnotDlgLine", DoNotGenerateAcw=true)]
	public class UIAnnotDlgLine : global::Com.Lormevik.Annotui.UIAnnotDlg {
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected UIAnnotDlgLine (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		/// <summary>
		/// Bound to the UIAnnotDlgLine Java class, and consulted by the overrides above and the
		/// constructor below.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/annotui/UIAnnotDlgLine", typeof (UIAnnotDlgLine));
		/// <summary>
		/// The base is given a zero handle, so UIAnnotDlg makes no Java object and this constructor
		/// invokes the Java constructor taking a Context.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe UIAnnotDlgLine (global::Android.Content.Context p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __id = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", GetType (), __args);
				SetHandle (__id.Handle, JniHandleOwnership.TransferLocalRef);
				// Called after SetHandle, so the peer is bound before any Java constructor code
				// executes.
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

	}
}
