/*
 * Wraps the Java class com/lormevik/pdf/Path. The wrapper only holds a reference to an existing
 * Java object and exposes the class handle from its static member table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	[global::Android.Runtime.Register ("com/lormevik/pdf/Path", DoNotGenerateAcw=true)]
	public class Path : global::Java.Lang.Object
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

		protected Path (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// The JNI name here must match the Java class exactly, or the class lookup fails at first
		/// use.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/Path", typeof (Path));
	}
}
