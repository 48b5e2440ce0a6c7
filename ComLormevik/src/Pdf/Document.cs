/*
 * Wraps the Java class com/lormevik/pdf/Document and its nested class Document$DocForm. DocForm
 * can only wrap an existing Java reference. Document can also create a new Java instance through
 * its parameterless constructor. Its OpenMem method sends a byte array and a string to the Java
 * method and returns that method's int result. OpenMem is also registered so that Java calls to it
 * go through n_OpenMem_arrayBLjava_lang_String_ to the managed virtual. In both directions the
 * byte array is copied back after the call, so changes made by the other side are kept.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	[global::Android.Runtime.Register ("com/lormevik/pdf/Document", DoNotGenerateAcw=true)]
	public class Document : global::Java.Lang.Object
	{

		[global::Android.Runtime.Register ("com/lormevik/pdf/Document$DocForm", DoNotGenerateAcw=true)]
		public class DocForm : global::Java.Lang.Object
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

			protected DocForm (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/Document$DocForm", typeof (DocForm));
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

		protected Document (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/Document", typeof (Document));

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe Document () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means this object is already bound to a Java instance, so no
			// second one is created.
			if (Handle != IntPtr.Zero)
				return;

			// Passing GetType() lets a managed subclass get an instance of its own Java class. The
			// handle is set before FinishCreateInstance, so the Java constructor can call back
			// into this object.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		static Delegate cb_OpenMem_arrayBLjava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOpenMem_arrayBLjava_lang_String_Handler ()
		{
			// The delegate is created once and cached in the static field, which keeps it alive
			// while native code can still call through it.
			if (cb_OpenMem_arrayBLjava_lang_String_ == null)
				cb_OpenMem_arrayBLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_I) n_OpenMem_arrayBLjava_lang_String_);
			return cb_OpenMem_arrayBLjava_lang_String_;
		}

		static int n_OpenMem_arrayBLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Lormevik.Pdf.Document __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetArray returns a managed copy of the Java array. Without the copy-back after the
			// call, changes made by the override would be lost to the Java caller.
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.OpenMem (p0, p1);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			return __ret;
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("OpenMem", "([BLjava/lang/String;)I", "GetOpenMem_arrayBLjava_lang_String_Handler")]
		public virtual unsafe int OpenMem (byte[] p0, string p1)
		{
			// The finally block copies back and frees the Java array only when p0 is not null.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (native_p1);
				return _members.InstanceMethods.InvokeVirtualInt32Method ("OpenMem.([BLjava/lang/String;)I", this, __args);
			} finally {
				if (p0 != null) {
					// The copy must come before DeleteLocalRef, because it reads through that
					// reference.
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				JNIEnv.DeleteLocalRef (native_p1);
				// This keeps p0 reachable until the copy-back has finished.
				GC.KeepAlive (p0);
			}
		}
	}
}
