/*
 * Wraps the Java class com/lormevik/pdf/Global and exposes its static boolean field debug_mode as
 * DebugMode.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	[global::Android.Runtime.Register ("com/lormevik/pdf/Global", DoNotGenerateAcw=true)]
	public class Global : global::Java.Lang.Object
	{

		[Register ("debug_mode")]
		public static bool DebugMode {
			get {
				// Both accessors name the field as "debug_mode.Z", where Z is the JNI boolean
				// type. The id must match the Java field, or the lookup fails at call time.
				return _members.StaticFields.GetBooleanValue ("debug_mode.Z");
			}
			set {
				_members.StaticFields.SetValue ("debug_mode.Z", value);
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

		protected Global (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/Global", typeof (Global));
	}
}
