/*
 * Managed peer for the Java class com/lormevik/annotui/UIAnnotDlgIcon, which derives from
 * UIAnnotDlg. It carries its own JNI member table and a constructor that builds the Java object
 * from a Context.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;


namespace Com.Lormevik.Annotui {
	[global::Android.Runtime.Register ("com/lormevik/annotui/UIAnnotDlgIcon", DoNotGenerateAcw=true)]
	public class UIAnnotDlgIcon : global::Com.Lormevik.Annotui.UIAnnotDlg {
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

		protected UIAnnotDlgIcon (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		/// <summary>
		/// Tied to the UIAnnotDlgIcon Java class, and read by the overrides above and by the
		/// constructor below.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/annotui/UIAnnotDlgIcon", typeof (UIAnnotDlgIcon));
		/// <summary>
		/// The zero handle passed to the base keeps UIAnnotDlg from creating a Java object, so this
		/// constructor runs the Java constructor that takes a Context.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe UIAnnotDlgIcon (global::Android.Content.Context p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __id = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", GetType (), __args);
				SetHandle (__id.Handle, JniHandleOwnership.TransferLocalRef);
				// Follows SetHandle, so this peer is already bound before the Java constructor
				// body runs.
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

	}
}
