/*
 * Exposes an abstract Java layout class to C# by forwarding each field access and method call
 * across JNI through one static member table keyed by Java name and type signature. Fields are
 * read and written directly on the Java instance, so the managed side keeps no copy and sees
 * changes made by Java at once. Methods come in two kinds: nonvirtual ones always run the Java
 * body, while virtual and abstract ones also have a static connector that Java calls to reach a C#
 * override. A managed subclass therefore receives Java's calls to overridden methods, and calling
 * the base method from an override sends the call back to the Java implementation.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Java.Interop;
using Javax.Microedition.Khronos.Opengles;
using Android.Graphics;
using Com.Lormevik.Pdf;

namespace Com.Lormevik.View
{

[global::Android.Runtime.Register ("com/lormevik/view/GLLayout", DoNotGenerateAcw=true)]
public abstract partial class GLLayout : global::Java.Lang.Object {

	/// <summary>
	/// Static field, so it is read and written through StaticFields and shared by every instance;
	/// the ID "m_max_zoom.F" is the Java field name followed by its JNI type, F for float.
	/// </summary>
	[global::Android.Runtime.Register ("m_max_zoom")]
	protected static float MMaxZoom {
		get {
			const string __id = "m_max_zoom.F";
			return _members.StaticFields.GetSingleValue (__id);
		}
		set {
			const string __id = "m_max_zoom.F";
			_members.StaticFields.SetValue (__id, value);
		}
		} // end

	/// <summary>
	/// Object-valued fields use this pattern: the getter takes over the local reference returned by
	/// the field read and wraps it, so each get may yield a new wrapper for the same Java object.
	/// </summary>
	[global::Android.Runtime.Register ("m_ctx")]
	protected global::Android.Content.Context MCtx {
		get {
			const string __id = "m_ctx.Landroid/content/Context;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
			return global::Java.Lang.Object.GetObject<global::Android.Content.Context>(__v.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}
		set {
			const string __id = "m_ctx.Landroid/content/Context;";
			// The setter makes a temporary local reference for the value and deletes it in
			// finally, so it is released even when the field write throws.
			IntPtr lref = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
			try {
				_members.InstanceFields.SetValue (__id, this, new JniObjectReference (lref));
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (lref);
			}
		}
		} // end

	/// <summary>
	/// Int fields use the ".I" suffix; the ID must match the Java field's declared type exactly or
	/// the field lookup fails.
	/// </summary>
	[global::Android.Runtime.Register ("m_def_text")]
	protected int MDefText {
		get {
			const string __id = "m_def_text.I";
			return _members.InstanceFields.GetInt32Value (__id, this);
		}
		set {
			const string __id = "m_def_text.I";
			_members.InstanceFields.SetValue (__id, this, value);
		}
		} // end

	/// <summary>
	/// Same object-field pattern as MCtx, with the JNI type of the document class in the ID.
	/// </summary>
	[global::Android.Runtime.Register ("m_doc")]
	protected global::Com.Lormevik.Pdf.Document MDoc {
		get {
			const string __id = "m_doc.Lcom/lormevik/pdf/Document;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document>(__v.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}
		set {
			const string __id = "m_doc.Lcom/lormevik/pdf/Document;";
			IntPtr lref = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
			try {
				_members.InstanceFields.SetValue (__id, this, new JniObjectReference (lref));
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (lref);
			}
		}
		} // end

	/// <summary>
	/// Object field whose type is another Java class bound in this namespace; null writes store a
	/// Java null.
	/// </summary>
	[global::Android.Runtime.Register ("m_finder")]
	protected global::Com.Lormevik.View.VFinder MFinder {
		get {
			const string __id = "m_finder.Lcom/lormevik/view/VFinder;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.VFinder>(__v.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}
		set {
			const string __id = "m_finder.Lcom/lormevik/view/VFinder;";
			IntPtr lref = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
			try {
				_members.InstanceFields.SetValue (__id, this, new JniObjectReference (lref));
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (lref);
			}
		}
		} // end

	/// <summary>
	/// Int field read and written on every access; MLayw, MVh and MVw below follow the same
	/// pattern.
	/// </summary>
	[global::Android.Runtime.Register ("m_layh")]
	protected int MLayh {
		get {
			const string __id = "m_layh.I";
			return _members.InstanceFields.GetInt32Value (__id, this);
		}
		set {
			const string __id = "m_layh.I";
			_members.InstanceFields.SetValue (__id, this, value);
		}
		} // end

	[global::Android.Runtime.Register ("m_layw")]
	protected int MLayw {
		get {
			const string __id = "m_layw.I";
			return _members.InstanceFields.GetInt32Value (__id, this);
		}
		set {
			const string __id = "m_layw.I";
			_members.InstanceFields.SetValue (__id, this, value);
		}
		} // end

	/// <summary>
	/// Holds the Java listener reference; reading it wraps the stored Java object as the listener
	/// interface, which yields the invoker when the object was created on the Java side.
	/// </summary>
	[global::Android.Runtime.Register ("m_listener")]
	protected global::Com.Lormevik.View.GLLayout.IGLListener MListener {
		get {
			const string __id = "m_listener.Lcom/lormevik/view/GLLayout$GLListener;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.IGLListener>(__v.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}
		set {
			const string __id = "m_listener.Lcom/lormevik/view/GLLayout$GLListener;";
			IntPtr lref = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
			try {
				_members.InstanceFields.SetValue (__id, this, new JniObjectReference (lref));
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (lref);
			}
		}
		} // end

	/// <summary>
	/// Int field read live from Java each time; nothing is cached on the managed side.
	/// </summary>
	[global::Android.Runtime.Register ("m_page_cnt")]
	protected int MPageCnt {
		get {
			const string __id = "m_page_cnt.I";
			return _members.InstanceFields.GetInt32Value (__id, this);
		}
		set {
			const string __id = "m_page_cnt.I";
			_members.InstanceFields.SetValue (__id, this, value);
		}
		} // end

	[global::Android.Runtime.Register ("m_page_gap")]
	protected int MPageGap {
		get {
			const string __id = "m_page_gap.I";
			return _members.InstanceFields.GetInt32Value (__id, this);
		}
		set {
			const string __id = "m_page_gap.I";
			_members.InstanceFields.SetValue (__id, this, value);
		}
		} // end

	/// <summary>
	/// MPageno1 and MPageno2 are two separate int fields, each read and written independently
	/// through their own IDs.
	/// </summary>
	[global::Android.Runtime.Register ("m_pageno1")]
	protected int MPageno1 {
		get {
			const string __id = "m_pageno1.I";
			return _members.InstanceFields.GetInt32Value (__id, this);
		}
		set {
			const string __id = "m_pageno1.I";
			_members.InstanceFields.SetValue (__id, this, value);
		}
		} // end

	[global::Android.Runtime.Register ("m_pageno2")]
	protected int MPageno2 {
		get {
			const string __id = "m_pageno2.I";
			return _members.InstanceFields.GetInt32Value (__id, this);
		}
		set {
			const string __id = "m_pageno2.I";
			_members.InstanceFields.SetValue (__id, this, value);
		}
		} // end

	/// <summary>
	/// Java array field: the ID uses "[L...;" for an object array, and the getter converts it with
	/// JavaArray, taking over the local reference from the read.
	/// </summary>
	[global::Android.Runtime.Register ("m_pages")]
	protected global::System.Collections.Generic.IList<global::Com.Lormevik.View.GLPage> MPages {
		get {
			const string __id = "m_pages.[Lcom/lormevik/view/GLPage;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
			return global::Android.Runtime.JavaArray<global::Com.Lormevik.View.GLPage>.FromJniHandle (__v.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}
		set {
			const string __id = "m_pages.[Lcom/lormevik/view/GLPage;";
			// The list is turned into a Java array through a local reference that is deleted in
			// finally once the field write has finished.
			IntPtr lref = global::Android.Runtime.JavaArray<global::Com.Lormevik.View.GLPage>.ToLocalJniHandle (value);
			try {
				_members.InstanceFields.SetValue (__id, this, new JniObjectReference (lref));
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (lref);
			}
		}
		} // end

	/// <summary>
	/// Float fields use the ".F" suffix, so "m_scale.F" and "m_scale_min.F" are separate float
	/// fields.
	/// </summary>
	[global::Android.Runtime.Register ("m_scale")]
	protected float MScale {
		get {
			const string __id = "m_scale.F";
			return _members.InstanceFields.GetSingleValue (__id, this);
		}
		set {
			const string __id = "m_scale.F";
			_members.InstanceFields.SetValue (__id, this, value);
		}
		} // end

	[global::Android.Runtime.Register ("m_scale_min")]
	protected float MScaleMin {
		get {
			const string __id = "m_scale_min.F";
			return _members.InstanceFields.GetSingleValue (__id, this);
		}
		set {
			const string __id = "m_scale_min.F";
			_members.InstanceFields.SetValue (__id, this, value);
		}
		} // end

	/// <summary>
	/// Object field typed as the platform Scroller class.
	/// </summary>
	[global::Android.Runtime.Register ("m_scroller")]
	protected global::Android.Widget.Scroller MScroller {
		get {
			const string __id = "m_scroller.Landroid/widget/Scroller;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
			return global::Java.Lang.Object.GetObject<global::Android.Widget.Scroller>(__v.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}
		set {
			const string __id = "m_scroller.Landroid/widget/Scroller;";
			IntPtr lref = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
			try {
				_members.InstanceFields.SetValue (__id, this, new JniObjectReference (lref));
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (lref);
			}
		}
		} // end

	/// <summary>
	/// Object field typed as the thread class bound elsewhere in this namespace.
	/// </summary>
	[global::Android.Runtime.Register ("m_thread")]
	protected GLThread MThread {
		get {
			const string __id = "m_thread.Lcom/lormevik/view/GLThread;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
			return global::Java.Lang.Object.GetObject<GLThread>(__v.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}
		set {
			const string __id = "m_thread.Lcom/lormevik/view/GLThread;";
			IntPtr lref = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
			try {
				_members.InstanceFields.SetValue (__id, this, new JniObjectReference (lref));
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (lref);
			}
		}
		} // end

	[global::Android.Runtime.Register ("m_vh")]
	protected int MVh {
		get {
			const string __id = "m_vh.I";
			return _members.InstanceFields.GetInt32Value (__id, this);
		}
		set {
			const string __id = "m_vh.I";
			_members.InstanceFields.SetValue (__id, this, value);
		}
		} // end

	[global::Android.Runtime.Register ("m_vw")]
	protected int MVw {
		get {
			const string __id = "m_vw.I";
			return _members.InstanceFields.GetInt32Value (__id, this);
		}
		set {
			const string __id = "m_vw.I";
			_members.InstanceFields.SetValue (__id, this, value);
		}
		} // end

	/// <summary>
	/// Single member table for the whole class; every field ID, method ID and constructor below is
	/// resolved through it against the Java class name given here.
	/// </summary>
	static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLLayout", typeof (GLLayout));
	/// <summary>
	/// The new modifier hides the base class_ref; it returns the JNI class handle of this Java
	/// class from the member table.
	/// </summary>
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

	/// <summary>
	/// Used when a managed wrapper is attached to an existing Java object; no Java constructor
	/// runs.
	/// </summary>
	protected GLLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
	{
	}

	/// <summary>
	/// Protected, as for an abstract class: only a subclass can call it, and GetType() below then
	/// names that subclass.
	/// </summary>
	[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
	protected unsafe GLLayout (global::Android.Content.Context p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{
		const string __id = "(Landroid/content/Context;)V";
		// When the Java side has already created the object and bound this peer, the handle is set
		// and no new Java instance may be created.
		if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
			return;
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The context is passed as the only constructor argument; a null context becomes a
			// zero handle.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// Passing the runtime type lets a managed subclass be created as its own Java class
			// rather than as the abstract base, which Java could not instantiate.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the Java constructor only after SetHandle has bound this peer, so Java calls
			// made during construction can find the managed object.
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		} finally {
			// Keeps the context wrapper reachable until the constructor call has returned, so its
			// handle is not released mid-call.
			GC.KeepAlive (p0);
		}
	}

	/// <summary>
	/// Nonvirtual with an empty connector: it cannot be overridden from C#, and each call runs the
	/// Java body directly with no arguments.
	/// </summary>
	[global::Android.Runtime.Register ("gl_abort_scroll", "()V", "")]
	public unsafe void Gl_abort_scroll ()
	{
		const string __id = "gl_abort_scroll.()V";
		try {
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		} finally {
		}
	}

	/// <summary>
	/// Delegate cached in a static field so it is created once per process and stays referenced
	/// while Java holds it.
	/// </summary>
	static Delegate cb_gl_click_II;
#pragma warning disable 0169
	/// <summary>
	/// Looked up by name from the Register attribute on Gl_click when a managed subclass is
	/// registered with Java; the delegate is built on the first call only.
	/// </summary>
	static Delegate GetGl_click_IIHandler ()
	{
		if (cb_gl_click_II == null)
			cb_gl_click_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_I) n_Gl_click_II);
		return cb_gl_click_II;
	}

	/// <summary>
	/// Java-to-C# entry: native__this is borrowed, hence DoNotTransfer, and the int result of the
	/// C# override is returned to Java as a JNI int.
	/// </summary>
	static int n_Gl_click_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		return __this.Gl_click (p0, p1);
	}
#pragma warning restore 0169

	/// <summary>
	/// Signature "(II)I" is two ints returning an int. The virtual invoke uses Java's dispatch for
	/// Java subclasses; from a managed subclass the member table calls the Java body directly, so
	/// an override that calls base does not loop back into itself.
	/// </summary>
	[global::Android.Runtime.Register ("gl_click", "(II)I", "GetGl_click_IIHandler")]
	public virtual unsafe int Gl_click (int p0, int p1)
	{
		const string __id = "gl_click.(II)I";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		} finally {
		}
	}

	/// <summary>
	/// Connector delegate for gl_close, cached like the others.
	/// </summary>
	static Delegate cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_;
#pragma warning disable 0169
	static Delegate GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Handler ()
	{
		if (cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_ == null)
			cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_);
		return cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_;
	}

	/// <summary>
	/// The GL10 argument is wrapped without taking ownership, since Java still owns that reference
	/// during the callback.
	/// </summary>
	static void n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.Gl_close (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// Object arguments are passed as their JNI handle, or zero for null, and the wrapper is kept
	/// alive in finally until the call returns.
	/// </summary>
	[global::Android.Runtime.Register ("gl_close", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Handler")]
	public virtual unsafe void Gl_close (global::Javax.Microedition.Khronos.Opengles.IGL10 p0)
	{
		const string __id = "gl_close.(Ljavax/microedition/khronos/opengles/GL10;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	static Delegate cb_gl_down_II;
#pragma warning disable 0169
	/// <summary>
	/// Builds the gl_down connector once, using the delegate type for two ints and no result.
	/// </summary>
	static Delegate GetGl_down_IIHandler ()
	{
		if (cb_gl_down_II == null)
			cb_gl_down_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_V) n_Gl_down_II);
		return cb_gl_down_II;
	}

	static void n_Gl_down_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		__this.Gl_down (p0, p1);
	}
#pragma warning restore 0169

	/// <summary>
	/// Two int arguments, no result: "(II)V". No object is passed, so the finally block has nothing
	/// to keep alive.
	/// </summary>
	[global::Android.Runtime.Register ("gl_down", "(II)V", "GetGl_down_IIHandler")]
	public virtual unsafe void Gl_down (int p0, int p1)
	{
		const string __id = "gl_down.(II)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
		}
	}

	static Delegate cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_;
#pragma warning disable 0169
	static Delegate GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_Handler ()
	{
		if (cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_ == null)
			cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_);
		return cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_;
	}

	/// <summary>
	/// Unwraps the GL10 handle and forwards to the C# Gl_draw, which a subclass may override.
	/// </summary>
	static void n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.Gl_draw (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// Same single-GL10 pattern as Gl_close; a subclass override receives the interface wrapper,
	/// not the raw handle.
	/// </summary>
	[global::Android.Runtime.Register ("gl_draw", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_Handler")]
	public virtual unsafe void Gl_draw (global::Javax.Microedition.Khronos.Opengles.IGL10 p0)
	{
		const string __id = "gl_draw.(Ljavax/microedition/khronos/opengles/GL10;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	static Delegate cb_gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF;
#pragma warning disable 0169
	static Delegate GetGl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFFHandler ()
	{
		if (cb_gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF == null)
			cb_gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIIIIFFF_V) n_Gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF);
		return cb_gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF;
	}

	/// <summary>
	/// Eight Java arguments arrive as separate parameters in signature order: one GL10 handle, four
	/// ints, then three floats.
	/// </summary>
	static void n_Gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3, int p4, float p5, float p6, float p7)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.Gl_fill_color (p0, p1, p2, p3, p4, p5, p6, p7);
	}
#pragma warning restore 0169

	/// <summary>
	/// "(Ljavax/microedition/khronos/opengles/GL10;IIIIFFF)V" reads as one GL10, four ints and
	/// three floats returning void, matching the eight argument slots p0 to p7 filled below.
	/// </summary>
	[global::Android.Runtime.Register ("gl_fill_color", "(Ljavax/microedition/khronos/opengles/GL10;IIIIFFF)V", "GetGl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFFHandler")]
	public virtual unsafe void Gl_fill_color (global::Javax.Microedition.Khronos.Opengles.IGL10 p0, int p1, int p2, int p3, int p4, float p5, float p6, float p7)
	{
		const string __id = "gl_fill_color.(Ljavax/microedition/khronos/opengles/GL10;IIIIFFF)V";
		try {
			// Slot order must follow the signature exactly; a float placed in an int slot would be
			// read by Java as the wrong type.
			JniArgumentValue* __args = stackalloc JniArgumentValue [8];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JniArgumentValue (p1);
			__args [2] = new JniArgumentValue (p2);
			__args [3] = new JniArgumentValue (p3);
			__args [4] = new JniArgumentValue (p4);
			__args [5] = new JniArgumentValue (p5);
			__args [6] = new JniArgumentValue (p6);
			__args [7] = new JniArgumentValue (p7);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	static Delegate cb_gl_fling_IIFFFF;
#pragma warning disable 0169
	static Delegate GetGl_fling_IIFFFFHandler ()
	{
		if (cb_gl_fling_IIFFFF == null)
			cb_gl_fling_IIFFFF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIFFFF_Z) n_Gl_fling_IIFFFF);
		return cb_gl_fling_IIFFFF;
	}

	/// <summary>
	/// Boolean-returning connector: the C# bool is handed back to Java as a JNI boolean.
	/// </summary>
	static bool n_Gl_fling_IIFFFF (IntPtr jnienv, IntPtr native__this, int p0, int p1, float p2, float p3, float p4, float p5)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		return __this.Gl_fling (p0, p1, p2, p3, p4, p5);
	}
#pragma warning restore 0169

	/// <summary>
	/// "(IIFFFF)Z" is two ints and four floats, returning a boolean, so six argument slots are
	/// needed.
	/// </summary>
	[global::Android.Runtime.Register ("gl_fling", "(IIFFFF)Z", "GetGl_fling_IIFFFFHandler")]
	public virtual unsafe bool Gl_fling (int p0, int p1, float p2, float p3, float p4, float p5)
	{
		const string __id = "gl_fling.(IIFFFF)Z";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [6];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			__args [2] = new JniArgumentValue (p2);
			__args [3] = new JniArgumentValue (p3);
			__args [4] = new JniArgumentValue (p4);
			__args [5] = new JniArgumentValue (p5);
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
		} finally {
		}
	}

	static Delegate cb_gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_;
#pragma warning disable 0169
	static Delegate GetGl_flush_range_Ljavax_microedition_khronos_opengles_GL10_Handler ()
	{
		if (cb_gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_ == null)
			cb_gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_);
		return cb_gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_;
	}

	static void n_Gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.Gl_flush_range (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// Protected, like the Java method it maps to; still overridable, and Java calls reach the
	/// override through the connector above.
	/// </summary>
	[global::Android.Runtime.Register ("gl_flush_range", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_flush_range_Ljavax_microedition_khronos_opengles_GL10_Handler")]
	protected virtual unsafe void Gl_flush_range (global::Javax.Microedition.Khronos.Opengles.IGL10 p0)
	{
		const string __id = "gl_flush_range.(Ljavax/microedition/khronos/opengles/GL10;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	static Delegate cb_gl_layout_FZ;
#pragma warning disable 0169
	static Delegate GetGl_layout_FZHandler ()
	{
		if (cb_gl_layout_FZ == null)
			cb_gl_layout_FZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFZ_V) n_Gl_layout_FZ);
		return cb_gl_layout_FZ;
	}

	/// <summary>
	/// Forwards the float and boolean from Java to the abstract Gl_layout that every managed
	/// subclass must implement.
	/// </summary>
	static void n_Gl_layout_FZ (IntPtr jnienv, IntPtr native__this, float p0, bool p1)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		__this.Gl_layout (p0, p1);
	}
#pragma warning restore 0169

	/// <summary>
	/// Abstract in Java as well, so there is no base body to call; a managed subclass must supply
	/// it, and Java reaches it through n_Gl_layout_FZ.
	/// </summary>
	[global::Android.Runtime.Register ("gl_layout", "(FZ)V", "GetGl_layout_FZHandler")]
	public abstract void Gl_layout (float p0, bool p1);

	static Delegate cb_gl_move_II;
#pragma warning disable 0169
	static Delegate GetGl_move_IIHandler ()
	{
		if (cb_gl_move_II == null)
			cb_gl_move_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_V) n_Gl_move_II);
		return cb_gl_move_II;
	}

	/// <summary>
	/// Forwards two ints from Java to the C# Gl_move.
	/// </summary>
	static void n_Gl_move_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		__this.Gl_move (p0, p1);
	}
#pragma warning restore 0169

	/// <summary>
	/// "(II)V": two ints, no result; calling base from an override runs the Java body.
	/// </summary>
	[global::Android.Runtime.Register ("gl_move", "(II)V", "GetGl_move_IIHandler")]
	public virtual unsafe void Gl_move (int p0, int p1)
	{
		const string __id = "gl_move.(II)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
		}
	}

	static Delegate cb_gl_move_end;
#pragma warning disable 0169
	/// <summary>
	/// Connector for the argument-free gl_move_end, using the delegate type with no parameters and
	/// no result.
	/// </summary>
	static Delegate GetGl_move_endHandler ()
	{
		if (cb_gl_move_end == null)
			cb_gl_move_end = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Gl_move_end);
		return cb_gl_move_end;
	}

	static void n_Gl_move_end (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		__this.Gl_move_end ();
	}
#pragma warning restore 0169

	/// <summary>
	/// No arguments, so null is passed instead of an argument array.
	/// </summary>
	[global::Android.Runtime.Register ("gl_move_end", "()V", "GetGl_move_endHandler")]
	public virtual unsafe void Gl_move_end ()
	{
		const string __id = "gl_move_end.()V";
		try {
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		} finally {
		}
	}

	static Delegate cb_gl_render_Lcom_lormevik_view_GLPage_;
#pragma warning disable 0169
	static Delegate GetGl_render_Lcom_lormevik_view_GLPage_Handler ()
	{
		if (cb_gl_render_Lcom_lormevik_view_GLPage_ == null)
			cb_gl_render_Lcom_lormevik_view_GLPage_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_render_Lcom_lormevik_view_GLPage_);
		return cb_gl_render_Lcom_lormevik_view_GLPage_;
	}

	/// <summary>
	/// The page argument is wrapped with DoNotTransfer, since the Java caller keeps the reference.
	/// </summary>
	static void n_Gl_render_Lcom_lormevik_view_GLPage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Com.Lormevik.View.GLPage p0 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLPage> (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.Gl_render (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// One object argument of the page class; a null page is sent as a zero handle.
	/// </summary>
	[global::Android.Runtime.Register ("gl_render", "(Lcom/lormevik/view/GLPage;)V", "GetGl_render_Lcom_lormevik_view_GLPage_Handler")]
	public virtual unsafe void Gl_render (global::Com.Lormevik.View.GLPage p0)
	{
		const string __id = "gl_render.(Lcom/lormevik/view/GLPage;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	static Delegate cb_gl_reset_Ljavax_microedition_khronos_opengles_GL10_;
#pragma warning disable 0169
	static Delegate GetGl_reset_Ljavax_microedition_khronos_opengles_GL10_Handler ()
	{
		if (cb_gl_reset_Ljavax_microedition_khronos_opengles_GL10_ == null)
			cb_gl_reset_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_reset_Ljavax_microedition_khronos_opengles_GL10_);
		return cb_gl_reset_Ljavax_microedition_khronos_opengles_GL10_;
	}

	/// <summary>
	/// Unwraps the GL10 reference and calls the C# Gl_reset.
	/// </summary>
	static void n_Gl_reset_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.Gl_reset (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// Same one-GL10 pattern; the wrapper is kept alive until the JNI call has returned.
	/// </summary>
	[global::Android.Runtime.Register ("gl_reset", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_reset_Ljavax_microedition_khronos_opengles_GL10_Handler")]
	public virtual unsafe void Gl_reset (global::Javax.Microedition.Khronos.Opengles.IGL10 p0)
	{
		const string __id = "gl_reset.(Ljavax/microedition/khronos/opengles/GL10;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	static Delegate cb_gl_resize_II;
#pragma warning disable 0169
	static Delegate GetGl_resize_IIHandler ()
	{
		if (cb_gl_resize_II == null)
			cb_gl_resize_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_V) n_Gl_resize_II);
		return cb_gl_resize_II;
	}

	/// <summary>
	/// Forwards two ints from Java to Gl_resize.
	/// </summary>
	static void n_Gl_resize_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		__this.Gl_resize (p0, p1);
	}
#pragma warning restore 0169

	/// <summary>
	/// "(II)V"; both ints are passed in the order given.
	/// </summary>
	[global::Android.Runtime.Register ("gl_resize", "(II)V", "GetGl_resize_IIHandler")]
	public virtual unsafe void Gl_resize (int p0, int p1)
	{
		const string __id = "gl_resize.(II)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
		}
	}

	static Delegate cb_gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_;
#pragma warning disable 0169
	static Delegate GetGl_surface_create_Ljavax_microedition_khronos_opengles_GL10_Handler ()
	{
		if (cb_gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_ == null)
			cb_gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_);
		return cb_gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_;
	}

	/// <summary>
	/// Connector path for gl_surface_create: borrowed this and GL10 handles, then a call to the C#
	/// method.
	/// </summary>
	static void n_Gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.Gl_surface_create (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// Single GL10 argument, as for the other surface and zoom callbacks.
	/// </summary>
	[global::Android.Runtime.Register ("gl_surface_create", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_surface_create_Ljavax_microedition_khronos_opengles_GL10_Handler")]
	public virtual unsafe void Gl_surface_create (global::Javax.Microedition.Khronos.Opengles.IGL10 p0)
	{
		const string __id = "gl_surface_create.(Ljavax/microedition/khronos/opengles/GL10;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	static Delegate cb_gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_;
#pragma warning disable 0169
	static Delegate GetGl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_Handler ()
	{
		if (cb_gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_ == null)
			cb_gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_);
		return cb_gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_;
	}

	/// <summary>
	/// Connector path for gl_surface_destroy; like the others it does not take ownership of either
	/// handle.
	/// </summary>
	static void n_Gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.Gl_surface_destroy (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// Single GL10 argument; a null GL10 is passed to Java as a zero handle.
	/// </summary>
	[global::Android.Runtime.Register ("gl_surface_destroy", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_Handler")]
	public virtual unsafe void Gl_surface_destroy (global::Javax.Microedition.Khronos.Opengles.IGL10 p0)
	{
		const string __id = "gl_surface_destroy.(Ljavax/microedition/khronos/opengles/GL10;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	static Delegate cb_gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_;
#pragma warning disable 0169
	static Delegate GetGl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_Handler ()
	{
		if (cb_gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_ == null)
			cb_gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_);
		return cb_gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_;
	}

	/// <summary>
	/// Connector path for gl_zoom_confirm.
	/// </summary>
	static void n_Gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.Gl_zoom_confirm (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// Virtual call with one GL10 argument, kept alive until the call returns.
	/// </summary>
	[global::Android.Runtime.Register ("gl_zoom_confirm", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_Handler")]
	public virtual unsafe void Gl_zoom_confirm (global::Javax.Microedition.Khronos.Opengles.IGL10 p0)
	{
		const string __id = "gl_zoom_confirm.(Ljavax/microedition/khronos/opengles/GL10;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	/// <summary>
	/// Nonvirtual and without a connector, so C# cannot override it; the float goes straight to the
	/// Java body.
	/// </summary>
	[global::Android.Runtime.Register ("gl_zoom_set", "(F)V", "")]
	public unsafe void Gl_zoom_set (float p0)
	{
		const string __id = "gl_zoom_set.(F)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		} finally {
		}
	}

	static Delegate cb_gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_;
#pragma warning disable 0169
	static Delegate GetGl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_Handler ()
	{
		if (cb_gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_ == null)
			cb_gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIL_V) n_Gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_);
		return cb_gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_;
	}

	/// <summary>
	/// Two ints and a position object arrive from Java; only the object needs wrapping.
	/// </summary>
	static void n_Gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_ (IntPtr jnienv, IntPtr native__this, int p0, int p1, IntPtr native_p2)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Com.Lormevik.View.GLLayout.PDFPos p2 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.PDFPos> (native_p2, JniHandleOwnership.DoNotTransfer);
		__this.Gl_zoom_set_pos (p0, p1, p2);
	}
#pragma warning restore 0169

	/// <summary>
	/// "(IILcom/lormevik/view/GLLayout$PDFPos;)V" is two ints and a nested-class object; the $
	/// marks the nested Java class. Only p2 needs keeping alive, since ints carry no reference.
	/// </summary>
	[global::Android.Runtime.Register ("gl_zoom_set_pos", "(IILcom/lormevik/view/GLLayout$PDFPos;)V", "GetGl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_Handler")]
	public virtual unsafe void Gl_zoom_set_pos (int p0, int p1, global::Com.Lormevik.View.GLLayout.PDFPos p2)
	{
		const string __id = "gl_zoom_set_pos.(IILcom/lormevik/view/GLLayout$PDFPos;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			__args [2] = new JniArgumentValue ((p2 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p2);
		}
	}

	static Delegate cb_gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_;
#pragma warning disable 0169
	static Delegate GetGl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_Handler ()
	{
		if (cb_gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_ == null)
			cb_gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_);
		return cb_gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_;
	}

	static void n_Gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		// Connector path for gl_zoom_start; both handles are borrowed from the Java caller.
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.Gl_zoom_start (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// Single GL10 argument, same pattern as gl_zoom_confirm.
	/// </summary>
	[global::Android.Runtime.Register ("gl_zoom_start", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_Handler")]
	public virtual unsafe void Gl_zoom_start (global::Javax.Microedition.Khronos.Opengles.IGL10 p0)
	{
		const string __id = "gl_zoom_start.(Ljavax/microedition/khronos/opengles/GL10;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	static Delegate cb_vCanSave;
#pragma warning disable 0169
	static Delegate GetVCanSaveHandler ()
	{
		if (cb_vCanSave == null)
			cb_vCanSave = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_VCanSave);
		return cb_vCanSave;
	}

	/// <summary>
	/// Returns the C# override's bool to Java.
	/// </summary>
	static bool n_VCanSave (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		return __this.VCanSave ();
	}
#pragma warning restore 0169

	/// <summary>
	/// "()Z": no arguments and a boolean result, so null is passed for the argument array.
	/// </summary>
	[global::Android.Runtime.Register ("vCanSave", "()Z", "GetVCanSaveHandler")]
	public virtual unsafe bool VCanSave ()
	{
		const string __id = "vCanSave.()Z";
		try {
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
		} finally {
		}
	}

	/// <summary>
	/// Nonvirtual, so it always runs the Java body; the GL10 and an int are passed in that order.
	/// </summary>
	[global::Android.Runtime.Register ("vClear", "(Ljavax/microedition/khronos/opengles/GL10;I)V", "")]
	public unsafe void VClear (global::Javax.Microedition.Khronos.Opengles.IGL10 p0, int p1)
	{
		const string __id = "vClear.(Ljavax/microedition/khronos/opengles/GL10;I)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JniArgumentValue (p1);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	static Delegate cb_vFind_I;
#pragma warning disable 0169
	static Delegate GetVFind_IHandler ()
	{
		if (cb_vFind_I == null)
			cb_vFind_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_I) n_VFind_I);
		return cb_vFind_I;
	}

	/// <summary>
	/// Hands Java's int to the C# VFind and returns its int result.
	/// </summary>
	static int n_VFind_I (IntPtr jnienv, IntPtr native__this, int p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		return __this.VFind (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// "(I)I": one int in, one int out.
	/// </summary>
	[global::Android.Runtime.Register ("vFind", "(I)I", "GetVFind_IHandler")]
	public virtual unsafe int VFind (int p0)
	{
		const string __id = "vFind.(I)I";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		} finally {
		}
	}

	static Delegate cb_vFindDraw_Landroid_graphics_Canvas_;
#pragma warning disable 0169
	static Delegate GetVFindDraw_Landroid_graphics_Canvas_Handler ()
	{
		if (cb_vFindDraw_Landroid_graphics_Canvas_ == null)
			cb_vFindDraw_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_VFindDraw_Landroid_graphics_Canvas_);
		return cb_vFindDraw_Landroid_graphics_Canvas_;
	}

	/// <summary>
	/// The Canvas handle is wrapped with DoNotTransfer because Java still owns it for the length of
	/// the call.
	/// </summary>
	static void n_VFindDraw_Landroid_graphics_Canvas_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Android.Graphics.Canvas p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.VFindDraw (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// One Canvas argument, or a zero handle for null, kept alive until the call returns.
	/// </summary>
	[global::Android.Runtime.Register ("vFindDraw", "(Landroid/graphics/Canvas;)V", "GetVFindDraw_Landroid_graphics_Canvas_Handler")]
	public virtual unsafe void VFindDraw (global::Android.Graphics.Canvas p0)
	{
		const string __id = "vFindDraw.(Landroid/graphics/Canvas;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p0);
		}
	}

	static Delegate cb_vFindEnd;
#pragma warning disable 0169
	static Delegate GetVFindEndHandler ()
	{
		if (cb_vFindEnd == null)
			cb_vFindEnd = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_VFindEnd);
		return cb_vFindEnd;
	}

	/// <summary>
	/// Connector path for the argument-free vFindEnd.
	/// </summary>
	static void n_VFindEnd (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		__this.VFindEnd ();
	}
#pragma warning restore 0169

	/// <summary>
	/// No arguments; null stands in for the argument array.
	/// </summary>
	[global::Android.Runtime.Register ("vFindEnd", "()V", "GetVFindEndHandler")]
	public virtual unsafe void VFindEnd ()
	{
		const string __id = "vFindEnd.()V";
		try {
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		} finally {
		}
	}

	static Delegate cb_vFindGoto;
#pragma warning disable 0169
	static Delegate GetVFindGotoHandler ()
	{
		if (cb_vFindGoto == null)
			cb_vFindGoto = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_VFindGoto);
		return cb_vFindGoto;
	}

	static void n_VFindGoto (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		__this.VFindGoto ();
	}
#pragma warning restore 0169

	/// <summary>
	/// Protected in C#, like the Java method, yet still reachable from Java through its connector.
	/// </summary>
	[global::Android.Runtime.Register ("vFindGoto", "()V", "GetVFindGotoHandler")]
	protected virtual unsafe void VFindGoto ()
	{
		const string __id = "vFindGoto.()V";
		try {
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		} finally {
		}
	}

	static Delegate cb_vFindStart_Ljava_lang_String_ZZ;
#pragma warning disable 0169
	static Delegate GetVFindStart_Ljava_lang_String_ZZHandler ()
	{
		if (cb_vFindStart_Ljava_lang_String_ZZ == null)
			cb_vFindStart_Ljava_lang_String_ZZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZZ_V) n_VFindStart_Ljava_lang_String_ZZ);
		return cb_vFindStart_Ljava_lang_String_ZZ;
	}

	static void n_VFindStart_Ljava_lang_String_ZZ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1, bool p2)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		// The Java string is copied into a C# string; DoNotTransfer leaves the Java reference with
		// the caller.
		string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
		__this.VFindStart (p0, p1, p2);
	}
#pragma warning restore 0169

	/// <summary>
	/// "(Ljava/lang/String;ZZ)V" is one string and two booleans, returning void.
	/// </summary>
	[global::Android.Runtime.Register ("vFindStart", "(Ljava/lang/String;ZZ)V", "GetVFindStart_Ljava_lang_String_ZZHandler")]
	public virtual unsafe void VFindStart (string p0, bool p1, bool p2)
	{
		const string __id = "vFindStart.(Ljava/lang/String;ZZ)V";
		// Created before the try so finally can always delete it; the new local reference lives
		// only for this call.
		IntPtr native_p0 = JNIEnv.NewString (p0);
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (native_p0);
			__args [1] = new JniArgumentValue (p1);
			__args [2] = new JniArgumentValue (p2);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			// Deleting the local string reference here keeps repeated calls from filling the JNI
			// local reference table.
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	[global::Android.Runtime.Register ("vGetPage", "(I)Lcom/lormevik/view/GLPage;", "")]
	public unsafe global::Com.Lormevik.View.GLPage VGetPage (int p0)
	{
		const string __id = "vGetPage.(I)Lcom/lormevik/view/GLPage;";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// The returned local reference is handed to the wrapper with TransferLocalRef, so the
			// caller does not release it separately.
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLPage> (_members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
		}
	}

	static Delegate cb_vGetPage_II;
#pragma warning disable 0169
	static Delegate GetVGetPage_IIHandler ()
	{
		if (cb_vGetPage_II == null)
			cb_vGetPage_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_I) n_VGetPage_II);
		return cb_vGetPage_II;
	}

	/// <summary>
	/// Returns the int that the C# implementation of the two-int VGetPage gives back to Java.
	/// </summary>
	static int n_VGetPage_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		return __this.VGetPage (p0, p1);
	}
#pragma warning restore 0169

	/// <summary>
	/// Abstract two-int overload with JNI signature "(II)I"; each managed subclass must implement
	/// it.
	/// </summary>
	[global::Android.Runtime.Register ("vGetPage", "(II)I", "GetVGetPage_IIHandler")]
	public abstract int VGetPage (int p0, int p1);

	static Delegate cb_vGetPos_II;
#pragma warning disable 0169
	static Delegate GetVGetPos_IIHandler ()
	{
		if (cb_vGetPos_II == null)
			cb_vGetPos_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_L) n_VGetPos_II);
		return cb_vGetPos_II;
	}

	/// <summary>
	/// Java expects a JNI reference as the result, so the C# PDFPos returned is converted to a new
	/// local reference.
	/// </summary>
	static IntPtr n_VGetPos_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		return JNIEnv.ToLocalJniHandle (__this.VGetPos (p0, p1));
	}
#pragma warning restore 0169

	/// <summary>
	/// Returns a nested position object; the virtual call's local reference is taken over by the
	/// wrapper.
	/// </summary>
	[global::Android.Runtime.Register ("vGetPos", "(II)Lcom/lormevik/view/GLLayout$PDFPos;", "GetVGetPos_IIHandler")]
	public virtual unsafe global::Com.Lormevik.View.GLLayout.PDFPos VGetPos (int p0, int p1)
	{
		const string __id = "vGetPos.(II)Lcom/lormevik/view/GLLayout$PDFPos;";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.PDFPos> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
		}
	}

	/// <summary>
	/// Nonvirtual getter of an int with signature "()I"; VGetY below has the same shape.
	/// </summary>
	[global::Android.Runtime.Register ("vGetX", "()I", "")]
	public unsafe int VGetX ()
	{
		const string __id = "vGetX.()I";
		try {
			return _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
		} finally {
		}
	}

	[global::Android.Runtime.Register ("vGetY", "()I", "")]
	public unsafe int VGetY ()
	{
		const string __id = "vGetY.()I";
		try {
			return _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
		} finally {
		}
	}

	/// <summary>
	/// Nonvirtual "()F" call returning a Java float.
	/// </summary>
	[global::Android.Runtime.Register ("vGetZoom", "()F", "")]
	public unsafe float VGetZoom ()
	{
		const string __id = "vGetZoom.()F";
		try {
			return _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
		} finally {
		}
	}

	static Delegate cb_vGotoPage_I;
#pragma warning disable 0169
	static Delegate GetVGotoPage_IHandler ()
	{
		if (cb_vGotoPage_I == null)
			cb_vGotoPage_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_VGotoPage_I);
		return cb_vGotoPage_I;
	}

	/// <summary>
	/// Forwards the int to the C# VGotoPage.
	/// </summary>
	static void n_VGotoPage_I (IntPtr jnienv, IntPtr native__this, int p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		__this.VGotoPage (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// "(I)V": one int, no result.
	/// </summary>
	[global::Android.Runtime.Register ("vGotoPage", "(I)V", "GetVGotoPage_IHandler")]
	public virtual unsafe void VGotoPage (int p0)
	{
		const string __id = "vGotoPage.(I)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
		}
	}

	/// <summary>
	/// Nonvirtual "()Z"; always runs the Java body.
	/// </summary>
	[global::Android.Runtime.Register ("vHasFind", "()Z", "")]
	public unsafe bool VHasFind ()
	{
		const string __id = "vHasFind.()Z";
		try {
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
		} finally {
		}
	}

	static Delegate cb_vOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I;
#pragma warning disable 0169
	static Delegate GetVOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_IHandler ()
	{
		if (cb_vOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I == null)
			cb_vOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLI_V) n_VOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I);
		return cb_vOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I;
	}

	/// <summary>
	/// Three arguments: a document handle, a listener handle wrapped as the listener interface, and
	/// an int.
	/// </summary>
	static void n_VOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Com.Lormevik.Pdf.Document p0 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document> (native_p0, JniHandleOwnership.DoNotTransfer);
		global::Com.Lormevik.View.GLLayout.IGLListener p1 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.IGLListener> (native_p1, JniHandleOwnership.DoNotTransfer);
		__this.VOpen (p0, p1, p2);
	}
#pragma warning restore 0169

	/// <summary>
	/// The listener may be an invoker or a C# implementor; either way its Java handle is what is
	/// passed.
	/// </summary>
	[global::Android.Runtime.Register ("vOpen", "(Lcom/lormevik/pdf/Document;Lcom/lormevik/view/GLLayout$GLListener;I)V", "GetVOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_IHandler")]
	public virtual unsafe void VOpen (global::Com.Lormevik.Pdf.Document p0, global::Com.Lormevik.View.GLLayout.IGLListener p1, int p2)
	{
		const string __id = "vOpen.(Lcom/lormevik/pdf/Document;Lcom/lormevik/view/GLLayout$GLListener;I)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			__args [2] = new JniArgumentValue (p2);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			// Both object arguments are kept alive until Java has returned, since the call uses
			// their raw handles.
			GC.KeepAlive (p0);
			GC.KeepAlive (p1);
		}
	}

	static Delegate cb_vScrolltoPage_I;
#pragma warning disable 0169
	static Delegate GetVScrolltoPage_IHandler ()
	{
		if (cb_vScrolltoPage_I == null)
			cb_vScrolltoPage_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_VScrolltoPage_I);
		return cb_vScrolltoPage_I;
	}

	/// <summary>
	/// Forwards the int to the C# VScrolltoPage.
	/// </summary>
	static void n_VScrolltoPage_I (IntPtr jnienv, IntPtr native__this, int p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		__this.VScrolltoPage (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// "(I)V", same shape as vGotoPage.
	/// </summary>
	[global::Android.Runtime.Register ("vScrolltoPage", "(I)V", "GetVScrolltoPage_IHandler")]
	public virtual unsafe void VScrolltoPage (int p0)
	{
		const string __id = "vScrolltoPage.(I)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
		}
	}

	static Delegate cb_vSetPos_IILcom_lormevik_view_GLLayout_PDFPos_;
#pragma warning disable 0169
	static Delegate GetVSetPos_IILcom_lormevik_view_GLLayout_PDFPos_Handler ()
	{
		if (cb_vSetPos_IILcom_lormevik_view_GLLayout_PDFPos_ == null)
			cb_vSetPos_IILcom_lormevik_view_GLLayout_PDFPos_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIL_V) n_VSetPos_IILcom_lormevik_view_GLLayout_PDFPos_);
		return cb_vSetPos_IILcom_lormevik_view_GLLayout_PDFPos_;
	}

	/// <summary>
	/// Two ints plus a borrowed PDFPos handle, forwarded to the C# VSetPos.
	/// </summary>
	static void n_VSetPos_IILcom_lormevik_view_GLLayout_PDFPos_ (IntPtr jnienv, IntPtr native__this, int p0, int p1, IntPtr native_p2)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Com.Lormevik.View.GLLayout.PDFPos p2 = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.PDFPos> (native_p2, JniHandleOwnership.DoNotTransfer);
		__this.VSetPos (p0, p1, p2);
	}
#pragma warning restore 0169

	/// <summary>
	/// Same signature shape as gl_zoom_set_pos: two ints, then a nested position object.
	/// </summary>
	[global::Android.Runtime.Register ("vSetPos", "(IILcom/lormevik/view/GLLayout$PDFPos;)V", "GetVSetPos_IILcom_lormevik_view_GLLayout_PDFPos_Handler")]
	public virtual unsafe void VSetPos (int p0, int p1, global::Com.Lormevik.View.GLLayout.PDFPos p2)
	{
		const string __id = "vSetPos.(IILcom/lormevik/view/GLLayout$PDFPos;)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			__args [2] = new JniArgumentValue ((p2 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			GC.KeepAlive (p2);
		}
	}

	static Delegate cb_vSetX_I;
#pragma warning disable 0169
	static Delegate GetVSetX_IHandler ()
	{
		if (cb_vSetX_I == null)
			cb_vSetX_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_VSetX_I);
		return cb_vSetX_I;
	}

	/// <summary>
	/// Forwards the int to VSetX; VSetY below mirrors it.
	/// </summary>
	static void n_VSetX_I (IntPtr jnienv, IntPtr native__this, int p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		__this.VSetX (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// "(I)V": one int, no result.
	/// </summary>
	[global::Android.Runtime.Register ("vSetX", "(I)V", "GetVSetX_IHandler")]
	public virtual unsafe void VSetX (int p0)
	{
		const string __id = "vSetX.(I)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
		}
	}

	static Delegate cb_vSetY_I;
#pragma warning disable 0169
	static Delegate GetVSetY_IHandler ()
	{
		if (cb_vSetY_I == null)
			cb_vSetY_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_VSetY_I);
		return cb_vSetY_I;
	}

	static void n_VSetY_I (IntPtr jnienv, IntPtr native__this, int p0)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		__this.VSetY (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// Mirrors VSetX for the y value.
	/// </summary>
	[global::Android.Runtime.Register ("vSetY", "(I)V", "GetVSetY_IHandler")]
	public virtual unsafe void VSetY (int p0)
	{
		const string __id = "vSetY.(I)V";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
		}
	}

	static Delegate cb_vSupportZoom;
#pragma warning disable 0169
	static Delegate GetVSupportZoomHandler ()
	{
		if (cb_vSupportZoom == null)
			cb_vSupportZoom = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_VSupportZoom);
		return cb_vSupportZoom;
	}

	/// <summary>
	/// Returns the C# override's bool to Java.
	/// </summary>
	static bool n_VSupportZoom (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Lormevik.View.GLLayout __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		return __this.VSupportZoom ();
	}
#pragma warning restore 0169

	/// <summary>
	/// "()Z": no arguments, boolean result; from a managed subclass, calling base runs the Java
	/// body.
	/// </summary>
	[global::Android.Runtime.Register ("vSupportZoom", "()Z", "GetVSupportZoomHandler")]
	public virtual unsafe bool VSupportZoom ()
	{
		const string __id = "vSupportZoom.()Z";
		try {
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
		} finally {
		}
	}

}

}
