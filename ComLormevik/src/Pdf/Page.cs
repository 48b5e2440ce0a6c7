/*
 * Wraps the Java class com/lormevik/pdf/Page and its nested class Page$Annotation. Each of them
 * can only be reached through an existing Java reference passed to its protected constructor. Each
 * class keeps its own static member table, keyed by its own JNI name.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	[global::Android.Runtime.Register ("com/lormevik/pdf/Page", DoNotGenerateAcw=true)]
	public class Page : global::Java.Lang.Object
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

		protected Page (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/Page", typeof (Page));

		/// <summary>
		/// The $ in the registered name is the JNI form of a nested Java class, and the managed
		/// nesting mirrors it.
		/// </summary>
		[global::Android.Runtime.Register ("com/lormevik/pdf/Page$Annotation", DoNotGenerateAcw=true)]
		public class Annotation : global::Java.Lang.Object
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

			protected Annotation (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// This table resolves against Page$Annotation, not against the outer Page.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/Page$Annotation", typeof (Annotation));
		}
	}
}
