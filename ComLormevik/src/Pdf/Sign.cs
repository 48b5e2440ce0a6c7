/*
 * Wraps the Java class com/lormevik/pdf/Sign, whose getters return seven strings and one long.
 * Calls go both ways. A managed property getter invokes the Java method registered under the same
 * name through _members, while each n_ method lets Java call back into a managed subclass that
 * overrides the property. The Register attribute on each getter names the Get...Handler method
 * that supplies the callback delegate, which is built on first use and kept in its cb_ field.
 * String results are converted between Java and managed strings at every crossing.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	[global::Android.Runtime.Register ("com/lormevik/pdf/Sign", DoNotGenerateAcw=true)]
	public class Sign : global::Java.Lang.Object
	{

		/// <summary>
		/// The JNI field is m_hand with type code J, a long; each get or set reads or writes the
		/// Java field directly.
		/// </summary>
		[Register ("m_hand")]
		protected long MHand {
			get {
				return _members.InstanceFields.GetInt64Value ("m_hand.J", this);
			}
			set {
				_members.InstanceFields.SetValue ("m_hand.J", this, value);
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

		/// <summary>
		/// Used when Java hands back an existing Sign; transfer says whether the wrapper takes
		/// ownership of javaReference.
		/// </summary>
		protected Sign (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/Sign", typeof (Sign));

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe Sign () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips making a Java object if a derived constructor has already bound one to Handle.
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Holds the delegate through which Java reaches n_GetContact; it stays null until
		/// GetGetContactHandler is first called.
		/// </summary>
		static Delegate cb_GetContact;
#pragma warning disable 0169
		static Delegate GetGetContactHandler ()
		{
			// The delegate is built on the first request and the same one is returned on every
			// later call.
			if (cb_GetContact == null)
				cb_GetContact = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetContact);
			return cb_GetContact;
		}

		/// <summary>
		/// Runs when Java calls GetContact on an object whose managed peer is a Sign. It looks up
		/// that peer without taking the caller's reference (DoNotTransfer) and reads Contact, which
		/// dispatches to any managed override. The result comes back as a new Java string.
		/// </summary>
		static IntPtr n_GetContact (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.Sign __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Sign> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Contact);
		}
#pragma warning restore 0169

		/// <summary>
		/// Virtual so a managed subclass can override it; that override is what n_GetContact
		/// reaches when Java calls GetContact.
		/// </summary>
		public virtual unsafe string Contact {
			[global::Android.Runtime.Register ("GetContact", "()Ljava/lang/String;", "GetGetContactHandler")]
			get {
				// Calls the Java GetContact by name and JNI signature; TransferLocalRef lets
				// GetString release the returned local reference after it copies the text.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("GetContact.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Issue, Location, ModDateTime, Name, Reason and Subject repeat the Contact pattern: a
		/// cached cb_ delegate, an n_ callback into the managed peer, and a getter that calls the
		/// Java method and converts its string.
		/// </summary>
		static Delegate cb_GetIssue;
#pragma warning disable 0169
		static Delegate GetGetIssueHandler ()
		{
			if (cb_GetIssue == null)
				cb_GetIssue = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetIssue);
			return cb_GetIssue;
		}

		static IntPtr n_GetIssue (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.Sign __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Sign> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Issue);
		}
#pragma warning restore 0169

		public virtual unsafe string Issue {
			[global::Android.Runtime.Register ("GetIssue", "()Ljava/lang/String;", "GetGetIssueHandler")]
			get {
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("GetIssue.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_GetLocation;
#pragma warning disable 0169
		static Delegate GetGetLocationHandler ()
		{
			if (cb_GetLocation == null)
				cb_GetLocation = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetLocation);
			return cb_GetLocation;
		}

		static IntPtr n_GetLocation (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.Sign __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Sign> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Location);
		}
#pragma warning restore 0169

		public virtual unsafe string Location {
			[global::Android.Runtime.Register ("GetLocation", "()Ljava/lang/String;", "GetGetLocationHandler")]
			get {
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("GetLocation.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_GetModDateTime;
#pragma warning disable 0169
		static Delegate GetGetModDateTimeHandler ()
		{
			if (cb_GetModDateTime == null)
				cb_GetModDateTime = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetModDateTime);
			return cb_GetModDateTime;
		}

		static IntPtr n_GetModDateTime (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.Sign __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Sign> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ModDateTime);
		}
#pragma warning restore 0169

		public virtual unsafe string ModDateTime {
			[global::Android.Runtime.Register ("GetModDateTime", "()Ljava/lang/String;", "GetGetModDateTimeHandler")]
			get {
				// ModDateTime arrives as a plain Java string, not a date type, so any parsing is
				// up to the caller.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("GetModDateTime.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_GetName;
#pragma warning disable 0169
		static Delegate GetGetNameHandler ()
		{
			if (cb_GetName == null)
				cb_GetName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetName);
			return cb_GetName;
		}

		static IntPtr n_GetName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.Sign __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Sign> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Name);
		}
#pragma warning restore 0169

		public virtual unsafe string Name {
			[global::Android.Runtime.Register ("GetName", "()Ljava/lang/String;", "GetGetNameHandler")]
			get {
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("GetName.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_GetReason;
#pragma warning disable 0169
		static Delegate GetGetReasonHandler ()
		{
			if (cb_GetReason == null)
				cb_GetReason = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetReason);
			return cb_GetReason;
		}

		static IntPtr n_GetReason (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.Sign __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Sign> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Reason);
		}
#pragma warning restore 0169

		public virtual unsafe string Reason {
			[global::Android.Runtime.Register ("GetReason", "()Ljava/lang/String;", "GetGetReasonHandler")]
			get {
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("GetReason.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_GetSubject;
#pragma warning disable 0169
		static Delegate GetGetSubjectHandler ()
		{
			if (cb_GetSubject == null)
				cb_GetSubject = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSubject);
			return cb_GetSubject;
		}

		static IntPtr n_GetSubject (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.Sign __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Sign> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Subject);
		}
#pragma warning restore 0169

		public virtual unsafe string Subject {
			[global::Android.Runtime.Register ("GetSubject", "()Ljava/lang/String;", "GetGetSubjectHandler")]
			get {
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("GetSubject.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_GetVersion;
#pragma warning disable 0169
		static Delegate GetGetVersionHandler ()
		{
			// _JniMarshal_PP_J is used here instead of _PP_L because the callback returns a Java
			// long, not an object reference.
			if (cb_GetVersion == null)
				cb_GetVersion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_GetVersion);
			return cb_GetVersion;
		}

		/// <summary>
		/// Returns the long directly; unlike the string getters, no conversion or new Java object
		/// is involved.
		/// </summary>
		static long n_GetVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Pdf.Sign __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Sign> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Version;
		}
#pragma warning restore 0169

		public virtual unsafe long Version {
			[global::Android.Runtime.Register ("GetVersion", "()J", "GetGetVersionHandler")]
			get {
				// InvokeVirtualInt64Method hands back the Java long as is, so there is no local
				// reference to release.
				return _members.InstanceMethods.InvokeVirtualInt64Method ("GetVersion.()J", this, null);
			}
		}
	}
}
