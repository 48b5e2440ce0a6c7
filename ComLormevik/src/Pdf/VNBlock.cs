/*
 * Gives managed code the Java class com/lormevik/pdf/VNBlock, mostly as static methods. Each takes
 * a long and forwards it unchanged to the Java static method of the same registered name. There is
 * no instance state or callback path; the instance constructor only creates the Java object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	[global::Android.Runtime.Register ("com/lormevik/pdf/VNBlock", DoNotGenerateAcw=true)]
	public class VNBlock : global::Java.Lang.Object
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

		protected VNBlock (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/VNBlock", typeof (VNBlock));

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe VNBlock () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Each static call places its one long argument in a stack-allocated JniArgumentValue and
		/// invokes by name and JNI signature; (J)V means a long in and nothing back.
		/// </summary>
		[global::Android.Runtime.Register ("Render", "(J)V", "")]
		public static unsafe void Render (long p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.StaticMethods.InvokeVoidMethod ("Render.(J)V", __args);
		}

		[global::Android.Runtime.Register ("bmp", "(J)Landroid/graphics/Bitmap;", "")]
		public static unsafe global::Android.Graphics.Bitmap Bmp (long p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// GetObject wraps the returned Bitmap and, with TransferLocalRef, takes over the local
			// reference, so the wrapper is responsible for it.
			return Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (_members.StaticMethods.InvokeObjectMethod ("bmp.(J)Landroid/graphics/Bitmap;", __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		[global::Android.Runtime.Register ("destroy", "(J)V", "")]
		public static unsafe void Destroy (long p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.StaticMethods.InvokeVoidMethod ("destroy.(J)V", __args);
		}

		[global::Android.Runtime.Register ("getPageNO", "(J)I", "")]
		public static unsafe int GetPageNO (long p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeInt32Method ("getPageNO.(J)I", __args);
		}

		[global::Android.Runtime.Register ("getSta", "(J)I", "")]
		public static unsafe int GetSta (long p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeInt32Method ("getSta.(J)I", __args);
		}
	}
}
