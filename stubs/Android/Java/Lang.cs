// Stand-in for Android's API: Java.Lang.Object, the peer of a Java object (a handle in the plain Java stand-in).
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        private static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));
        private IntPtr _handle;

        public Object()
        {
            _handle = JavaEngine.NewObject(JNIEnv.GetJniName(GetType()));
            JavaEngine.RegisterPeer(_handle, this, null);
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
            {
                SetHandle(handle, transfer);
            }
        }

        public IntPtr Handle => _handle;

        public JniObjectReference PeerReference => new JniObjectReference(_handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => GetType();

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            // The ownership argument is ignored and the handle kept as given; Xamarin.Android uses
            // it to decide whether to keep or delete the passed reference.
            _handle = value;
            JavaEngine.RegisterPeer(value, this, JNIEnv.GetJniName(GetType()));
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return (T)GetObject(handle, transfer, typeof(T));
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return (T)GetObject(handle, transfer, typeof(T));
        }

        /// <summary>
        /// The managed peer of a handle: the registered one, or a new peer of the asked type (its
        /// invoker for an interface or abstract class) made with the (IntPtr, JniHandleOwnership) constructor.
        /// </summary>
        public static IJavaObject GetObject(IntPtr handle, JniHandleOwnership transfer, Type type)
        {
            var instance = JavaEngine.Get(handle);
            if (instance == null)
            {
                return null;
            }
            if (instance.Peer is IJavaObject peer && type.IsInstanceOfType(peer))
            {
                return peer;
            }
            var peerType = type;
            if (type.IsInterface || type.IsAbstract)
            {
                peerType = type.Assembly.GetTypes().FirstOrDefault(t => t.Name == type.Name + "Invoker" && type.IsAssignableFrom(t));
                if (peerType == null)
                {
                    return null;
                }
            }
            var ctor = peerType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            return ctor?.Invoke(new object[] { handle, transfer }) as IJavaObject;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing here; Xamarin.Android's Dispose releases the Java reference and clears
        /// Handle, which stays set in this stub.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
