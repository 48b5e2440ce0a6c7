/*
 * Managed peer for the Java class com/lormevik/annotui/UIAnnotDlg, which extends
 * AlertDialog.Builder. The three protected properties read and write the Java fields m_annot,
 * m_callback and m_layout through JNI, looked up by name and type descriptor. The public
 * constructor builds the Java object from a RelativeLayout. Every lookup goes through the static
 * _members table, and each subclass below replaces it with its own.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;


namespace Com.Lormevik.Annotui {
	[global::Android.Runtime.Register ("com/lormevik/annotui/UIAnnotDlg", DoNotGenerateAcw=true)]
	public class UIAnnotDlg : global::Android.App.AlertDialog.Builder {
		[Register ("m_annot")]
		protected global::Com.Lormevik.Pdf.Page.Annotation MAnnot {
			get {
				// Each read returns a new local reference, and TransferLocalRef hands it to the
				// returned wrapper, which then owns it.
				return global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Page.Annotation> (_members.InstanceFields.GetObjectValue ("m_annot.Lcom/lormevik/pdf/Page$Annotation;", this).Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				// The value becomes a temporary local reference for the store. The Java field
				// keeps its own reference, so the finally block frees the temporary even if
				// SetValue throws.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value); try {
					_members.InstanceFields.SetValue ("m_annot.Lcom/lormevik/pdf/Page$Annotation;", this, new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		[Register ("m_callback")]
		protected global::Com.Lormevik.Annotui.UIAnnotMenu.IMemnuCallback MCallback {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Lormevik.Annotui.UIAnnotMenu.IMemnuCallback> (_members.InstanceFields.GetObjectValue ("m_callback.Lcom/lormevik/annotui/UIAnnotMenu$IMemnuCallback;", this).Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value); try {
					_members.InstanceFields.SetValue ("m_callback.Lcom/lormevik/annotui/UIAnnotMenu$IMemnuCallback;", this, new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		[Register ("m_layout")]
		protected global::Android.Widget.RelativeLayout MLayout {
			get {
				return global::Java.Lang.Object.GetObject<global::Android.Widget.RelativeLayout> (_members.InstanceFields.GetObjectValue ("m_layout.Landroid/widget/RelativeLayout;", this).Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value); try {
					_members.InstanceFields.SetValue ("m_layout.Landroid/widget/RelativeLayout;", this, new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		/// <summary>
		/// Hides the inherited class_ref so that it yields the JNI class of UIAnnotDlg rather than
		/// that of AlertDialog.Builder.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// With ThresholdType, this lets the runtime tell whether an instance is exactly this class
		/// or a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this to wrap an existing Java object, and transfer says whether the
		/// peer takes over javaReference.
		/// </summary>
		protected UIAnnotDlg (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/annotui/UIAnnotDlg", typeof (UIAnnotDlg));
		[global::Android.Runtime.Register (".ctor", "(Landroid/widget/RelativeLayout;)V", "")]
		public unsafe UIAnnotDlg (global::Android.Widget.RelativeLayout p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base was given a zero handle, so a nonzero Handle means the peer is already
			// bound to a Java object and nothing is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// Passing GetType() lets a managed subclass create its own Java type with this
				// signature.
				var __id = _members.InstanceMethods.StartCreateInstance ("(Landroid/widget/RelativeLayout;)V", GetType (), __args);
				SetHandle (__id.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/widget/RelativeLayout;)V", this, __args);
			} finally {
				// Keeps p0 reachable until the Java constructor has used its handle.
				global::System.GC.KeepAlive (p0);
			}
		}

	}
}
