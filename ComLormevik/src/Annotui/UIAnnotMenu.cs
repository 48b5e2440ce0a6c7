/*
 * Binds the Java class com/lormevik/annotui/UIAnnotMenu and its nested callback interface to
 * managed types, so Java objects of those types can be held and used from C#. The outer class only
 * exposes its JNI class handle and member table, and it can only wrap a Java reference that
 * already exists. The invoker wraps a Java object that implements the callback interface. Its
 * constructor checks the object's type first, then keeps a global reference to the object's own
 * class, and Dispose releases that reference before the base disposal runs.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Annotui
{
	[global::Android.Runtime.Register ("com/lormevik/annotui/UIAnnotMenu", DoNotGenerateAcw=true)]
	public class UIAnnotMenu : global::Java.Lang.Object
	{

		[global::Android.Runtime.Register ("com/lormevik/annotui/UIAnnotMenu$IMemnuCallback", "", "Com.Lormevik.Annotui.UIAnnotMenu/IMemnuCallbackInvoker")]
		public partial interface IMemnuCallback : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
		{
		}

		[global::Android.Runtime.Register ("com/lormevik/annotui/UIAnnotMenu$IMemnuCallback", DoNotGenerateAcw=true)]
		internal class IMemnuCallbackInvoker : global::Java.Lang.Object, IMemnuCallback {

			/// <summary>
			/// This member table is for the interface's Java class. java_class_ref reads its class
			/// handle for the type check in Validate.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/annotui/UIAnnotMenu$IMemnuCallback", typeof (IMemnuCallbackInvoker));

			static IntPtr java_class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				// This returns the wrapped object's own runtime class, held in class_ref, and not
				// the interface class. After Dispose it is zero.
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			IntPtr class_ref;

			public static IMemnuCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IMemnuCallback> (handle, transfer);
			}

			static IntPtr Validate (IntPtr handle)
			{
				// Validate runs as the argument to the base constructor, so a handle of the wrong
				// type throws InvalidCastException before anything is wrapped.
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.lormevik.annotui.UIAnnotMenu.IMemnuCallback"));
				return handle;
			}

			protected override void Dispose (bool disposing)
			{
				// The global ref is deleted and the field is zeroed, so a second Dispose does not
				// delete it again.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			public IMemnuCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// The local class ref is promoted to a global ref so it outlives this call, and
				// the local ref is freed at once.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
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

		protected UIAnnotMenu (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// class_ref, JniPeerMembers and ThresholdClass of the outer class all read from this
		/// table.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/annotui/UIAnnotMenu", typeof (UIAnnotMenu));
	}
}
