// Stand-in for Android's API: Android.Runtime (registration attributes, JNIEnv, JValue, arrays), reaching the plain Java stand-in (JavaEngine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Java.Interop;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor
        | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
        public int ApiSince { get; set; }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType)
            : base(jniPeerTypeName, managedPeerType)
        {
        }

        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface)
            : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    public static class JNINativeWrapper
    {
        /// <summary>The Java stand-in calls managed code directly, so the delegate is used as it is.</summary>
        public static Delegate CreateDelegate(Delegate dlg)
        {
            return dlg;
        }
    }

    public struct JValue
    {
        private readonly long _integral;
        private readonly double _floating;

        public JValue(bool value) { _integral = value ? 1 : 0; _floating = 0; }
        public JValue(int value) { _integral = value; _floating = 0; }
        public JValue(long value) { _integral = value; _floating = 0; }
        public JValue(float value) { _integral = 0; _floating = value; }
        public JValue(double value) { _integral = 0; _floating = value; }
        public JValue(IntPtr value) { _integral = value.ToInt64(); _floating = 0; }
        public JValue(IJavaObject value) { _integral = value == null ? 0 : value.Handle.ToInt64(); _floating = 0; }
    }

    public static class JavaArray<T>
    {
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            var array = JNIEnv.GetArray(handle, transfer, typeof(T));
            return array == null ? null : array.Cast<T>().ToList();
        }

        public static IntPtr ToLocalJniHandle(IList<T> value)
        {
            return value == null ? IntPtr.Zero : JNIEnv.NewArray(value.ToArray());
        }
    }

    /// <summary>JNI as the bindings call it; every call reaches JavaEngine.</summary>
    public static class JNIEnv
    {
        public static IntPtr NewString(string text)
        {
            return text == null ? IntPtr.Zero : JavaEngine.NewObject("java/lang/String", text);
        }

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            // The transfer argument is ignored, so no reference is released. The real JNIEnv
            // deletes a transferred local reference after reading it.
            return JavaEngine.Get(value)?.Value as string;
        }

        public static IntPtr NewArray<T>(T[] array)
        {
            return array == null ? IntPtr.Zero : JavaEngine.NewObject("[" + typeof(T).Name, array.Clone());
        }

        public static Array GetArray(IntPtr arrayPtr, JniHandleOwnership transfer, Type elementType)
        {
            var stored = JavaEngine.Get(arrayPtr)?.Value as Array;
            if (stored == null)
            {
                return null;
            }
            var result = Array.CreateInstance(elementType, stored.Length);
            for (int i = 0; i < stored.Length; i++)
            {
                var item = stored.GetValue(i);
                if (item is IntPtr handle && !elementType.IsValueType)
                {
                    item = Java.Lang.Object.GetObject(handle, JniHandleOwnership.DoNotTransfer, elementType);
                }
                result.SetValue(item, i);
            }
            return result;
        }

        public static void CopyArray<T>(T[] source, IntPtr destination)
        {
            var stored = JavaEngine.Get(destination)?.Value as Array;
            if (source == null || stored == null)
            {
                return;
            }
            Array.Copy(source, stored, Math.Min(source.Length, stored.Length));
        }

        public static void CopyArray<T>(IntPtr source, T[] destination)
        {
            var stored = JavaEngine.Get(source)?.Value as Array;
            if (destination == null || stored == null)
            {
                return;
            }
            Array.Copy(stored, destination, Math.Min(destination.Length, stored.Length));
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value)
        {
            return value == null ? IntPtr.Zero : value.Handle;
        }

        /// <summary>
        /// Empty: handles are never freed here, whereas JNI releases the reference and the handle
        /// becomes invalid.
        /// </summary>
        public static void DeleteLocalRef(IntPtr handle)
        {
        }

        public static void DeleteGlobalRef(IntPtr handle)
        {
        }

        /// <summary>
        /// The same handle comes back. JNI returns a separate global reference, which must be
        /// deleted on its own.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr handle)
        {
            return handle;
        }

        public static IntPtr GetObjectClass(IntPtr handle)
        {
            var instance = JavaEngine.Get(handle);
            return instance == null ? IntPtr.Zero : JavaEngine.ClassOf(instance.ClassName);
        }

        public static string GetClassNameFromInstance(IntPtr handle)
        {
            return JavaEngine.Get(handle)?.ClassName?.Replace('/', '.');
        }

        /// <summary>The stand-in keeps no class hierarchy, so any live object is taken as an instance.</summary>
        public static bool IsInstanceOf(IntPtr handle, IntPtr klass)
        {
            return JavaEngine.Get(handle) != null;
        }

        public static IntPtr GetMethodID(IntPtr klass, string name, string signature)
        {
            return JavaEngine.MethodId(klass, name, signature);
        }

        /// <summary>
        /// Each Call…Method here only records the method's name and answers false, zero or a null
        /// handle. The arguments are ignored and no Java code runs, unlike JNI, which invokes the
        /// method.
        /// </summary>
        public static unsafe void CallVoidMethod(IntPtr handle, IntPtr methodId, JValue* args) { JavaEngine.Record(JavaEngine.MethodName(methodId)); }
        public static void CallVoidMethod(IntPtr handle, IntPtr methodId) { JavaEngine.Record(JavaEngine.MethodName(methodId)); }
        public static unsafe bool CallBooleanMethod(IntPtr handle, IntPtr methodId, JValue* args) { JavaEngine.Record(JavaEngine.MethodName(methodId)); return false; }
        public static bool CallBooleanMethod(IntPtr handle, IntPtr methodId) { JavaEngine.Record(JavaEngine.MethodName(methodId)); return false; }
        public static unsafe int CallIntMethod(IntPtr handle, IntPtr methodId, JValue* args) { JavaEngine.Record(JavaEngine.MethodName(methodId)); return 0; }
        public static int CallIntMethod(IntPtr handle, IntPtr methodId) { JavaEngine.Record(JavaEngine.MethodName(methodId)); return 0; }
        public static unsafe float CallFloatMethod(IntPtr handle, IntPtr methodId, JValue* args) { JavaEngine.Record(JavaEngine.MethodName(methodId)); return 0; }
        public static unsafe IntPtr CallObjectMethod(IntPtr handle, IntPtr methodId, JValue* args) { JavaEngine.Record(JavaEngine.MethodName(methodId)); return IntPtr.Zero; }
        public static IntPtr CallObjectMethod(IntPtr handle, IntPtr methodId) { JavaEngine.Record(JavaEngine.MethodName(methodId)); return IntPtr.Zero; }

        public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] parameters)
        {
            JavaEngine.Record(jniClassName + ".<init>." + signature + " (new)");
            return JavaEngine.NewObject(jniClassName);
        }

        /// <summary>
        /// Empty: no constructor runs, so the object made by StartCreateInstance stays bare, where
        /// JNI would run the Java constructor with these parameters.
        /// </summary>
        public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] parameters)
        {
        }

        public static string GetJniName(Type type)
        {
            var register = type?.GetCustomAttribute<RegisterAttribute>(false);
            if (register != null)
            {
                return register.Name;
            }
            return type == null ? null : (type.Namespace ?? string.Empty).ToLowerInvariant().Replace('.', '/') + "/" + type.Name;
        }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e)
        {
            Exception = e;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        private static EventHandler<RaiseThrowableEventArgs> _raiser;
        private static bool _hooked;

        /// <summary>Raised for an exception nothing caught; here the process's unhandled exceptions.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser
        {
            add
            {
                _raiser += value;
                if (!_hooked)
                {
                    _hooked = true;
                    AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                    {
                        if (e.ExceptionObject is Exception ex)
                        {
                            // Handled is never read after the handlers return. Setting it does not
                            // stop the process from ending, whereas in Xamarin.Android a handled
                            // exception does not crash the app.
                            _raiser?.Invoke(s, new RaiseThrowableEventArgs(ex));
                        }
                    };
                }
            }
            remove
            {
                _raiser -= value;
            }
        }
    }
}
