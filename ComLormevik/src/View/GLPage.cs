/*
 * Wraps an existing Java object of class com/lormevik/view/GLPage as a managed peer.
 * DoNotGenerateAcw means no Java-side wrapper class is produced for it, and the static _members
 * table supplies the class handle and managed type that the overridden properties report to the
 * runtime.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View
{
	[global::Android.Runtime.Register ("com/lormevik/view/GLPage", DoNotGenerateAcw=true)]
	public class GLPage : global::Java.Lang.Object
	{
		internal static IntPtr class_ref {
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

		/// <summary>
		/// Wraps a handle to an existing Java object, since no constructor here creates a new Java
		/// instance; transfer tells the base how to treat ownership of javaReference.
		/// </summary>
		protected GLPage (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLPage", typeof (GLPage));
	}
}
