/*
 * Lets C# code receive and send the two listener callbacks of the Java layout class, and exposes
 * its nested position object. The invoker wraps a Java object that already implements the
 * listener, and calls it through JNI method IDs that it looks up lazily. The implementor works the
 * other way: it creates a Java object whose callbacks raise C# event handlers, with the given
 * sender and an event-args object carrying the callback's value. The position class reads and
 * writes its three Java fields directly, so every access goes across JNI and nothing is cached on
 * the managed side.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Com.Lormevik.Pdf;
using Android.Graphics;

namespace Com.Lormevik.View
{
	public partial class GLLayout 
	{

		[global::Android.Runtime.Register ("com/lormevik/view/GLLayout$GLListener", "", "Com.Lormevik.View.GLLayout/IGLListenerInvoker")]
		public partial interface IGLListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
		{
			/// <summary>
			/// The registration maps the Java method name and JNI signature "(I)V" (one int,
			/// returning void) to the invoker's connector, so a Java call on a C# implementation is
			/// routed to this member.
			/// </summary>
			[global::Android.Runtime.Register ("OnBlockRendered", "(I)V", "GetOnBlockRendered_IHandler:Com.Lormevik.View.GLLayout/IGLListenerInvoker, SelmeRia-Xamarin")]
			void OnBlockRendered (int p0);

			/// <summary>
			/// The signature "(Z)V" is one Java boolean, returning void; the invoker's connector
			/// converts it to a C# bool.
			/// </summary>
			[global::Android.Runtime.Register ("OnFound", "(Z)V", "GetOnFound_ZHandler:Com.Lormevik.View.GLLayout/IGLListenerInvoker, SelmeRia-Xamarin")]
			void OnFound (bool p0);
		}

		/// <summary>
		/// Wraps a Java object that implements the listener, so C# can call it; DoNotGenerateAcw
		/// means no Java class is produced for this wrapper, and it only ever adopts existing
		/// handles.
		/// </summary>
		[global::Android.Runtime.Register ("com/lormevik/view/GLLayout$GLListener", DoNotGenerateAcw=true)]
		internal class IGLListenerInvoker : global::Java.Lang.Object, IGLListener {

			/// <summary>
			/// Member table keyed by the Java interface name; java_class_ref resolves from it and
			/// is used only for the instance check in Validate.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLLayout$GLListener", typeof (IGLListenerInvoker));

			static IntPtr java_class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Threshold members use the instance's own runtime class, not the interface, so the
			/// method ID lookups below resolve against the concrete Java class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference to the wrapped object's runtime class, created in the constructor
			/// and released in Dispose; it stays zero only after disposal.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns an existing or new managed wrapper for the handle; transfer decides whether
			/// this call takes ownership of the JNI reference.
			/// </summary>
			public static IGLListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IGLListener> (handle, transfer);
			}

			/// <summary>
			/// Runs before the base constructor sees the handle, so a Java object that does not
			/// implement the listener is rejected with InvalidCastException and no wrapper is ever
			/// built around it.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.lormevik.view.GLLayout.GLListener"));
				return handle;
			}

			/// <summary>
			/// Releases the global class reference before the base disposes the handle; resetting
			/// it to zero makes a second Dispose skip the delete instead of freeing the reference
			/// twice.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Promotes the class returned by GetObjectClass to a global reference because the
			/// local one becomes invalid once the current JNI frame ends; the local reference is
			/// then deleted at once to free its slot.
			/// </summary>
			public IGLListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Cached so the same delegate is returned on each lookup and stays referenced while
			/// Java may still call it.
			/// </summary>
			static Delegate cb_OnBlockRendered_I;
#pragma warning disable 0169
			/// <summary>
			/// Called by name through the interface's Register attribute; the delegate is built on
			/// first use only.
			/// </summary>
			static Delegate GetOnBlockRendered_IHandler ()
			{
				if (cb_OnBlockRendered_I == null)
					cb_OnBlockRendered_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnBlockRendered_I);
				return cb_OnBlockRendered_I;
			}

			/// <summary>
			/// Entry point for Java calling OnBlockRendered: DoNotTransfer is used because the
			/// caller keeps ownership of native__this, and the call is forwarded to whatever C#
			/// object implements the interface.
			/// </summary>
			static void n_OnBlockRendered_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				global::Com.Lormevik.View.GLLayout.IGLListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.IGLListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnBlockRendered (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Method ID cached per instance on first call; it is looked up from class_ref, so it
			/// belongs to this object's runtime class.
			/// </summary>
			IntPtr id_OnBlockRendered_I;
			public unsafe void OnBlockRendered (int p0)
			{
				if (id_OnBlockRendered_I == IntPtr.Zero)
					id_OnBlockRendered_I = JNIEnv.GetMethodID (class_ref, "OnBlockRendered", "(I)V");
				// One JValue slot for the single int argument, allocated on the stack and valid
				// only for this call.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				JNIEnv.CallVoidMethod  (Handle, id_OnBlockRendered_I, __args);
			}

			static Delegate cb_OnFound_Z;
#pragma warning disable 0169
			static Delegate GetOnFound_ZHandler ()
			{
				// Same lazy caching as the block-rendered handler, for the boolean callback.
				if (cb_OnFound_Z == null)
					cb_OnFound_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_OnFound_Z);
				return cb_OnFound_Z;
			}

			static void n_OnFound_Z (IntPtr jnienv, IntPtr native__this, bool p0)
			{
				global::Com.Lormevik.View.GLLayout.IGLListener __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.IGLListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnFound (p0);
			}
#pragma warning restore 0169

			IntPtr id_OnFound_Z;
			/// <summary>
			/// Mirrors OnBlockRendered, but the single argument is a Java boolean, so the signature
			/// passed to GetMethodID is "(Z)V".
			/// </summary>
			public unsafe void OnFound (bool p0)
			{
				if (id_OnFound_Z == IntPtr.Zero)
					id_OnFound_Z = JNIEnv.GetMethodID (class_ref, "OnFound", "(Z)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				JNIEnv.CallVoidMethod  (Handle, id_OnFound_Z, __args);
			}

		}
	}

	public partial class GLLayout
	{
		/// <summary>
		/// Carries the int passed to OnBlockRendered to C# event handlers; the value is fixed at
		/// construction.
		/// </summary>
		public class BlockRenderedEventArgs : global::System.EventArgs {
			public BlockRenderedEventArgs (int p0)
			{
				this.p0 = p0;
			}

			int p0;
			public int P0 {
				get { return p0; }
			}
		}
		/// <summary>
		/// Carries the boolean passed to OnFound; like BlockRenderedEventArgs it is read-only after
		/// construction.
		/// </summary>
		public class FoundEventArgs : global::System.EventArgs {
			public FoundEventArgs (bool p0)
			{
				this.p0 = p0;
			}

			bool p0;
			public bool P0 {
				get { return p0; }
			}
		}

		[global::Android.Runtime.Register ("mono/com/lormevik/view/GLLayout_GLListenerImplementor")]
		internal sealed partial class IGLListenerImplementor : global::Java.Lang.Object, IGLListener {
			/// <summary>
			/// Creates a Java instance of the registered implementor class with its no-argument
			/// constructor, taking over the local reference; FinishCreateInstance runs that
			/// constructor only after the managed peer is bound to the handle.
			/// </summary>
			public IGLListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/lormevik/view/GLLayout_GLListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				// The sender is stored as given and passed unchanged as the first argument of
				// every event raised.
				this.sender = sender;
			}

			object sender;

			public System.EventHandler<BlockRenderedEventArgs> OnBlockRenderedHandler;

			public void OnBlockRendered (int p0)
			{
				// Copied to a local first so a handler removed between the null check and the call
				// cannot cause a null invocation.
				var __h = OnBlockRenderedHandler;
				if (__h != null)
					__h (this.sender, new BlockRenderedEventArgs (p0));
			}

			public System.EventHandler<FoundEventArgs> OnFoundHandler;

			public void OnFound (bool p0)
			{
				var __h = OnFoundHandler;
				if (__h != null)
					__h (this.sender, new FoundEventArgs (p0));
			}

			/// <summary>
			/// True only when neither handler field is set; with one handler still attached it
			/// returns false.
			/// </summary>
			internal static bool __IsEmpty (IGLListenerImplementor value)
			{
				return
					value.OnBlockRenderedHandler == null &&
					value.OnFoundHandler == null;
			}
		}
	} // Com.Lormevik.View.GLLayout

	public partial class GLLayout
	{
		[global::Android.Runtime.Register ("com/lormevik/view/GLLayout$PDFPos", DoNotGenerateAcw=true)]
		public partial class PDFPos : global::Java.Lang.Object {
			/// <summary>
			/// Member table for the nested Java class; every field access below is resolved through
			/// it.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLLayout$PDFPos", typeof (PDFPos));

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

			protected PDFPos (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			[global::Android.Runtime.Register (".ctor", "(Lcom/lormevik/view/GLLayout;)V", "")]
			public unsafe PDFPos (global::Com.Lormevik.View.GLLayout __self) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// The signature is built at run time from the declaring type's JNI name. For
				// GLLayout that gives "(Lcom/lormevik/view/GLLayout;)V".
				string __id = "(L" + JNIEnv.GetJniName (((object) this).GetType ().DeclaringType) + ";)V";
				// A handle that is already set means the Java side created this object and is only
				// attaching a managed peer, so no second Java instance is made.
				if (((global::Java.Lang.Object) this).Handle == IntPtr.Zero) {
					try {
						JniArgumentValue* __args = stackalloc JniArgumentValue [1];
						// The enclosing layout is passed as the constructor's single argument; a
						// null layout is sent as a zero handle.
						__args [0] = new JniArgumentValue ((__self == null) ? IntPtr.Zero : ((global::Java.Lang.Object) __self).Handle);
						var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
						SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
						_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
					} finally {
						// Keeps the layout wrapper alive until the JNI calls finish, so its handle
						// stays valid while Java still reads the argument.
						GC.KeepAlive (__self);
					}
				}
			}

			[Register ("pageno")]
			public int Pageno {
				get {
					// The ID string is the Java field name plus its JNI type, here "pageno.I" for
					// an int; each get or set goes straight to the Java field.
					return _members.InstanceFields.GetInt32Value ("pageno.I", this);
				}
				set {
					_members.InstanceFields.SetValue ("pageno.I", this, value);
				}
			}

			[Register ("x")]
			public float X {
				get {
					// "x.F" names the Java float field x; Y below follows the same pattern with
					// "y.F".
					return _members.InstanceFields.GetSingleValue ("x.F", this);
				}
				set {
					_members.InstanceFields.SetValue ("x.F", this, value);
				}
			}

			[Register ("y")]
			public float Y {
				get {
					return _members.InstanceFields.GetSingleValue ("y.F", this);
				}
				set {
					_members.InstanceFields.SetValue ("y.F", this, value);
				}
			}
		}
	}
}
