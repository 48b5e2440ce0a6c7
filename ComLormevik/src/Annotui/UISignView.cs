/*
 * Exposes a Java Android view class to managed code through JNI. Each public constructor and
 * method forwards to the Java member named in its Register attribute through the shared _members
 * table. Each static n_ method works the other way: when Java calls SignGetBmp, SignGetPath,
 * SignMakeForm or SignSetParameter, it finds the managed peer and calls the virtual method, so a
 * managed subclass's override runs. The Get...Handler methods build those callback delegates on
 * first use and cache them in static fields.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Annotui {
	[global::Android.Runtime.Register ("com/lormevik/annotui/UISignView", DoNotGenerateAcw=true)]
	public class UISignView : global::Android.Views.View {

		/// <summary>
		/// Per-class JNI lookup table that every member below uses to resolve the class reference
		/// and method IDs, so its type name must match the Register attribute on the class.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members =
			new XAPeerMembers ("com/lormevik/annotui/UISignView", typeof (UISignView));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, identifies this binding's Java class and managed type to
		/// the base runtime code.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The new modifier hides the base View's class_ref, so code in this assembly gets this
		/// Java class's handle instead of the base class's.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer says whether
		/// this wrapper takes over the given reference.
		/// </summary>
		protected UISignView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe UISignView (global::Android.Content.Context? p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already bound to this instance, so creating
			// a second one is skipped.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null context is passed to Java as a null reference.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// GetType() is passed so that a managed subclass is created as its own registered
				// Java type. SetHandle binds the new local reference to this object before
				// FinishCreateInstance runs the constructor with the same signature and arguments.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			} finally {
				// Keeps p0 reachable until the JNI calls that read its handle from __args are
				// done.
				global::System.GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe UISignView (global::Android.Content.Context? p0, global::Android.Util.IAttributeSet? p1)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// A null attribute set likewise becomes a null Java reference.
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
				// Both arguments stay alive for the whole JNI call sequence.
				global::System.GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Filled once by GetSignGetBmpHandler and shared by all instances.
		/// </summary>
		static Delegate? cb_SignGetBmp;
#pragma warning disable 0169
		static Delegate GetSignGetBmpHandler ()
		{
			if (cb_SignGetBmp == null)
				cb_SignGetBmp = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_SignGetBmp);
			return cb_SignGetBmp;
		}

		/// <summary>
		/// Runs when Java calls SignGetBmp. It looks up the managed peer without taking ownership
		/// of the reference and returns the result as a new local JNI reference for Java.
		/// </summary>
		static IntPtr n_SignGetBmp (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Annotui.UISignView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Annotui.UISignView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.SignGetBmp ());
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("SignGetBmp", "()Landroid/graphics/Bitmap;", "GetSignGetBmpHandler")]
		public virtual unsafe global::Android.Graphics.Bitmap? SignGetBmp ()
		{
			// Uses virtual dispatch, so a Java subclass's override is reached. TransferLocalRef
			// lets the returned wrapper own the local reference, and a null Java result gives
			// null.
			return global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (_members.InstanceMethods.InvokeVirtualObjectMethod ("SignGetBmp.()Landroid/graphics/Bitmap;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate? cb_SignGetPath;
#pragma warning disable 0169
		static Delegate GetSignGetPathHandler ()
		{
			if (cb_SignGetPath == null)
				cb_SignGetPath = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_SignGetPath);
			return cb_SignGetPath;
		}

		/// <summary>
		/// Same pattern as n_SignGetBmp, returning the path object to Java.
		/// </summary>
		static IntPtr n_SignGetPath (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Annotui.UISignView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Annotui.UISignView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.SignGetPath ());
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("SignGetPath", "()Lcom/lormevik/pdf/Path;", "GetSignGetPathHandler")]
		public virtual unsafe global::Com.Lormevik.Pdf.Path? SignGetPath ()
		{
			// The returned Java object is wrapped as the managed Path type, with the wrapper
			// taking over the local reference.
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Path> (_members.InstanceMethods.InvokeVirtualObjectMethod ("SignGetPath.()Lcom/lormevik/pdf/Path;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate? cb_SignMakeForm_Lcom_selmeria_Document_Lcom_selmeria_Page_Annotation_;
#pragma warning disable 0169
		static Delegate GetSignMakeForm_Lcom_selmeria_Document_Lcom_selmeria_Page_Annotation_Handler ()
		{
			if (cb_SignMakeForm_Lcom_selmeria_Document_Lcom_selmeria_Page_Annotation_ == null)
				cb_SignMakeForm_Lcom_selmeria_Document_Lcom_selmeria_Page_Annotation_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_SignMakeForm_Lcom_selmeria_Document_Lcom_selmeria_Page_Annotation_);
			return cb_SignMakeForm_Lcom_selmeria_Document_Lcom_selmeria_Page_Annotation_;
		}

		/// <summary>
		/// Both Java arguments are wrapped without taking ownership, because Java keeps its own
		/// references to them during the call.
		/// </summary>
		static IntPtr n_SignMakeForm_Lcom_selmeria_Document_Lcom_selmeria_Page_Annotation_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Lormevik.Annotui.UISignView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Annotui.UISignView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Lormevik.Pdf.Document? p0 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Lormevik.Pdf.Page.Annotation? p1 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Page.Annotation> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.SignMakeForm (p0, p1));
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("SignMakeForm", "(Lcom/lormevik/pdf/Document;Lcom/lormevik/pdf/Page$Annotation;)Lcom/lormevik/pdf/Document$DocForm;", "GetSignMakeForm_Lcom_selmeria_Document_Lcom_selmeria_Page_Annotation_Handler")]
		public virtual unsafe global::Com.Lormevik.Pdf.Document.DocForm? SignMakeForm (global::Com.Lormevik.Pdf.Document? p0, global::Com.Lormevik.Pdf.Page.Annotation? p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// The document and annotation handles are passed in that order, matching the JNI
				// signature string.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("SignMakeForm.(Lcom/lormevik/pdf/Document;Lcom/lormevik/pdf/Page$Annotation;)Lcom/lormevik/pdf/Document$DocForm;", this, __args);
				// The resulting form object is wrapped with ownership of its local reference, or
				// null if Java returned null.
				return global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document.DocForm> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps both arguments alive until the Java call has returned.
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		static Delegate? cb_SignSetParameter_IF;
#pragma warning disable 0169
		static Delegate GetSignSetParameter_IFHandler ()
		{
			if (cb_SignSetParameter_IF == null)
				cb_SignSetParameter_IF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIF_V) n_SignSetParameter_IF);
			return cb_SignSetParameter_IF;
		}

		/// <summary>
		/// Forwards the int and float from Java unchanged to the virtual method.
		/// </summary>
		static void n_SignSetParameter_IF (IntPtr jnienv, IntPtr native__this, int p0, float p1)
		{
			global::Com.Lormevik.Annotui.UISignView __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Annotui.UISignView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SignSetParameter (p0, p1);
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("SignSetParameter", "(IF)V", "GetSignSetParameter_IFHandler")]
		public virtual unsafe void SignSetParameter (int p0, float p1)
		{
			// The int and float go to Java by value, so no KeepAlive is needed afterwards.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("SignSetParameter.(IF)V", this, __args);
		}

	}
}
#pragma warning restore 1591
