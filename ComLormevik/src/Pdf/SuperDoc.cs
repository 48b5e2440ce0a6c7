/*
 * Extends the Document binding for the Java class com/lormevik/pdf/SuperDoc. It adds constructors
 * from string arrays or from a Document array, signature query methods, and SuperDocInfo. Array
 * arguments are copied into new Java arrays before each call and copied back afterwards, so
 * element changes made by Java appear in the caller's managed arrays. As in Sign, every virtual
 * member has an n_ callback and a cached cb_ delegate, so Java calls can reach managed overrides.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	[global::Android.Runtime.Register ("com/lormevik/pdf/SuperDoc", DoNotGenerateAcw=true)]
	public class SuperDoc : global::Com.Lormevik.Pdf.Document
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

		/// <summary>
		/// Wraps an existing Java SuperDoc; transfer says whether this wrapper takes ownership of
		/// javaReference.
		/// </summary>
		protected SuperDoc (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/SuperDoc", typeof (SuperDoc));

		[global::Android.Runtime.Register (".ctor", "([Ljava/lang/String;[Ljava/lang/String;)V", "")]
		public unsafe SuperDoc (string[] p0, string[] p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a derived constructor already made the Java object, so the
			// arrays are never converted.
			if (Handle != IntPtr.Zero)
				return;

			// Both Java arrays are built before the try, so the finally block can always copy back
			// and release them; each holds a copy of the managed strings.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			IntPtr native_p1 = JNIEnv.NewArray (p1);
			try {
				// Two stack slots match the two array parameters in the signature
				// ([Ljava/lang/String;[Ljava/lang/String;)V, in the same order.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (native_p1);
				var __r = _members.InstanceMethods.StartCreateInstance ("([Ljava/lang/String;[Ljava/lang/String;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("([Ljava/lang/String;[Ljava/lang/String;)V", this, __args);
			} finally {
				// Runs even if the constructor throws. It copies the Java array contents back, so
				// if Java set element 1 of p1 to "x", p1[1] is "x" afterwards, and then deletes
				// the local reference. A null array skips both steps.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				if (p1 != null) {
					JNIEnv.CopyArray (native_p1, p1);
					JNIEnv.DeleteLocalRef (native_p1);
				}
				// Keeps the managed arrays reachable until all the JNI work above has finished.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		[global::Android.Runtime.Register (".ctor", "([Lcom/lormevik/pdf/Document;)V", "")]
		public unsafe SuperDoc (global::Com.Lormevik.Pdf.Document[] p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// Document elements are passed as their Java peers. Copying back in the finally
			// refreshes p0 from the Java array, so any element Java replaced is seen by the
			// caller.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __r = _members.InstanceMethods.StartCreateInstance ("([Lcom/lormevik/pdf/Document;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("([Lcom/lormevik/pdf/Document;)V", this, __args);
			} finally {
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				GC.KeepAlive (p0);
			}
		}

		static Delegate cb_GetSignFilter;
#pragma warning disable 0169
		static Delegate GetGetSignFilterHandler ()
		{
			if (cb_GetSignFilter == null)
				cb_GetSignFilter = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSignFilter);
			return cb_GetSignFilter;
		}

		static IntPtr n_GetSignFilter (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.SuperDoc __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.SuperDoc> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.SignFilter);
		}
#pragma warning restore 0169

		public virtual unsafe string SignFilter {
			[global::Android.Runtime.Register ("GetSignFilter", "()Ljava/lang/String;", "GetGetSignFilterHandler")]
			get {
				// Converts the returned Java string to a managed string; TransferLocalRef lets
				// GetString release the local reference.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("GetSignFilter.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_GetSignSubFilter;
#pragma warning disable 0169
		static Delegate GetGetSignSubFilterHandler ()
		{
			if (cb_GetSignSubFilter == null)
				cb_GetSignSubFilter = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSignSubFilter);
			return cb_GetSignSubFilter;
		}

		static IntPtr n_GetSignSubFilter (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.SuperDoc __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.SuperDoc> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.SignSubFilter);
		}
#pragma warning restore 0169

		public virtual unsafe string SignSubFilter {
			[global::Android.Runtime.Register ("GetSignSubFilter", "()Ljava/lang/String;", "GetGetSignSubFilterHandler")]
			get {
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("GetSignSubFilter.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_CheckSignByteRange;
#pragma warning disable 0169
		static Delegate GetCheckSignByteRangeHandler ()
		{
			// _JniMarshal_PP_I marks a callback that takes only env and this and returns an int.
			if (cb_CheckSignByteRange == null)
				cb_CheckSignByteRange = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_CheckSignByteRange);
			return cb_CheckSignByteRange;
		}

		static int n_CheckSignByteRange (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.SuperDoc __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.SuperDoc> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The int from the managed CheckSignByteRange is returned as is; a primitive needs no
			// conversion.
			return __this.CheckSignByteRange ();
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("CheckSignByteRange", "()I", "GetCheckSignByteRangeHandler")]
		public virtual unsafe int CheckSignByteRange ()
		{
			// The Java int is passed through unchanged; this code gives no meaning to its values.
			return _members.InstanceMethods.InvokeVirtualInt32Method ("CheckSignByteRange.()I", this, null);
		}

		static Delegate cb_GetSignByteRange;
#pragma warning disable 0169
		static Delegate GetGetSignByteRangeHandler ()
		{
			if (cb_GetSignByteRange == null)
				cb_GetSignByteRange = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSignByteRange);
			return cb_GetSignByteRange;
		}

		static IntPtr n_GetSignByteRange (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.SuperDoc __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.SuperDoc> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed result is copied into a new Java int array, which goes back to the Java
			// caller as a local reference.
			return JNIEnv.NewArray (__this.GetSignByteRange ());
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("GetSignByteRange", "()[I", "GetGetSignByteRangeHandler")]
		public virtual unsafe int[] GetSignByteRange ()
		{
			// Copies the returned Java int[] into a managed int[] and releases the local
			// reference; typeof(int) selects the element conversion.
			return (int[]) JNIEnv.GetArray (_members.InstanceMethods.InvokeVirtualObjectMethod ("GetSignByteRange.()[I", this, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (int));
		}

		static Delegate cb_GetSignContents;
#pragma warning disable 0169
		static Delegate GetGetSignContentsHandler ()
		{
			if (cb_GetSignContents == null)
				cb_GetSignContents = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSignContents);
			return cb_GetSignContents;
		}

		static IntPtr n_GetSignContents (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.SuperDoc __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.SuperDoc> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray (__this.GetSignContents ());
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("GetSignContents", "()[B", "GetGetSignContentsHandler")]
		public virtual unsafe byte[] GetSignContents ()
		{
			// Same conversion as GetSignByteRange, but for a Java byte[], giving a managed byte[]
			// copy of the returned bytes.
			return (byte[]) JNIEnv.GetArray (_members.InstanceMethods.InvokeVirtualObjectMethod ("GetSignContents.()[B", this, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		static Delegate cb_SuperDocInfo_arrayLjava_lang_String_arrayLjava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSuperDocInfo_arrayLjava_lang_String_arrayLjava_lang_String_Handler ()
		{
			if (cb_SuperDocInfo_arrayLjava_lang_String_arrayLjava_lang_String_ == null)
				cb_SuperDocInfo_arrayLjava_lang_String_arrayLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SuperDocInfo_arrayLjava_lang_String_arrayLjava_lang_String_);
			return cb_SuperDocInfo_arrayLjava_lang_String_arrayLjava_lang_String_;
		}

		/// <summary>
		/// Handles Java calls to SuperDocInfo that land on a managed override. The Java arrays are
		/// copied into managed arrays without taking their references, and the override runs. Its
		/// element changes are then copied back so the Java caller sees them.
		/// </summary>
		static void n_SuperDocInfo_arrayLjava_lang_String_arrayLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Lormevik.Pdf.SuperDoc __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.SuperDoc> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string[] p0 = (string[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (string));
			string[] p1 = (string[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (string));
			__this.SuperDocInfo (p0, p1);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			if (p1 != null)
				JNIEnv.CopyArray (p1, native_p1);
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("SuperDocInfo", "([Ljava/lang/String;[Ljava/lang/String;)V", "GetSuperDocInfo_arrayLjava_lang_String_arrayLjava_lang_String_Handler")]
		public virtual unsafe void SuperDocInfo (string[] p0, string[] p1)
		{
			// In-out arrays in the managed-to-Java direction: the copies made here go to Java, and
			// the finally block copies any changes Java made back into p0 and p1 before releasing
			// the Java arrays.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			IntPtr native_p1 = JNIEnv.NewArray (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (native_p1);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("SuperDocInfo.([Ljava/lang/String;[Ljava/lang/String;)V", this, __args);
			} finally {
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				if (p1 != null) {
					JNIEnv.CopyArray (native_p1, p1);
					JNIEnv.DeleteLocalRef (native_p1);
				}
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}
	}
}
