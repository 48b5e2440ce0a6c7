/*
 * Makes the Java class com/lormevik/pdf/ResGState usable from managed code. The no-argument
 * constructor creates the Java object, and Hand gets or sets its long field hand, each through the
 * static _members table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	[global::Android.Runtime.Register ("com/lormevik/pdf/ResGState", DoNotGenerateAcw=true)]
	public class ResGState : global::Java.Lang.Object
	{

		/// <summary>
		/// Reads and writes go to the Java field each time, with no managed copy. The key "hand.J"
		/// names the field hand with JNI type J, a long.
		/// </summary>
		[Register ("hand")]
		protected long Hand {
			get {
				return _members.InstanceFields.GetInt64Value ("hand.J", this);
			}
			set {
				_members.InstanceFields.SetValue ("hand.J", this, value);
			}
		}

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

		protected ResGState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/ResGState", typeof (ResGState));

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe ResGState () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a derived wrapper has already bound a Java object, so no
			// second object is created.
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}
	}
}
