// Stand-in for Android's API: a plain stand-in of the Java side that JNI calls reach (handles, fields, recorded calls, default results).
using System;
using System.Collections.Generic;

namespace Java.Interop
{
    /// <summary>
    /// The Java side as far as the bindings need it: every Java object, string, array and class
    /// is a handle in one table; fields keep what is set on them; method calls are recorded and
    /// answer the default value of their return type.
    /// </summary>
    public static class JavaEngine
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<IntPtr, Instance> _objects = new Dictionary<IntPtr, Instance>();
        private static readonly Dictionary<string, IntPtr> _classes = new Dictionary<string, IntPtr>();
        private static readonly Dictionary<IntPtr, string> _methodIds = new Dictionary<IntPtr, string>();
        private static readonly Dictionary<string, object> _staticFields = new Dictionary<string, object>();
        private static readonly List<string> _calls = new List<string>();
        private static long _next = 0x10000;

        public sealed class Instance
        {
            public string ClassName { get; internal set; }
            public object Value { get; internal set; }
            public object Peer { get; internal set; }
            public Dictionary<string, object> Fields { get; } = new Dictionary<string, object>();
        }

        /// <summary>Every call that reached the Java side, as "class.member.signature".</summary>
        public static IReadOnlyList<string> Calls
        {
            get
            {
                lock (_lock)
                {
                    return _calls.ToArray();
                }
            }
        }

        public static void Record(string call)
        {
            lock (_lock)
            {
                _calls.Add(call);
            }
        }

        public static IntPtr NewObject(string className, object value = null)
        {
            lock (_lock)
            {
                var handle = new IntPtr(++_next);
                _objects[handle] = new Instance { ClassName = className, Value = value };
                return handle;
            }
        }

        public static Instance Get(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                return null;
            }
            lock (_lock)
            {
                _objects.TryGetValue(handle, out var instance);
                return instance;
            }
        }

        public static void Delete(IntPtr handle)
        {
            lock (_lock)
            {
                _objects.Remove(handle);
            }
        }

        public static IntPtr ClassOf(string className)
        {
            lock (_lock)
            {
                if (!_classes.TryGetValue(className, out var handle))
                {
                    handle = new IntPtr(++_next);
                    _objects[handle] = new Instance { ClassName = "java/lang/Class", Value = className };
                    _classes[className] = handle;
                }
                return handle;
            }
        }

        public static void RegisterPeer(IntPtr handle, object peer, string className)
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }
            lock (_lock)
            {
                if (!_objects.TryGetValue(handle, out var instance))
                {
                    instance = new Instance { ClassName = className };
                    _objects[handle] = instance;
                }
                instance.Peer = peer;
            }
        }

        /// <summary>
        /// A new id is made on every call, even for the same class, name and signature. JNI's
        /// GetMethodID gives the same method id each time.
        /// </summary>
        public static IntPtr MethodId(IntPtr klass, string name, string signature)
        {
            // A handle that did not come from ClassOf has no class name as its value, so the
            // method is filed under "?".
            var className = Get(klass)?.Value as string ?? "?";
            lock (_lock)
            {
                var id = new IntPtr(++_next);
                _methodIds[id] = className + "." + name + "." + signature;
                return id;
            }
        }

        public static string MethodName(IntPtr id)
        {
            lock (_lock)
            {
                return _methodIds.TryGetValue(id, out var name) ? name : "?";
            }
        }

        public static object GetField(IntPtr handle, string field)
        {
            var instance = Get(handle);
            if (instance == null)
            {
                return null;
            }
            lock (_lock)
            {
                instance.Fields.TryGetValue(field, out var value);
                return value;
            }
        }

        public static void SetField(IntPtr handle, string field, object value)
        {
            var instance = Get(handle);
            if (instance == null)
            {
                return;
            }
            lock (_lock)
            {
                instance.Fields[field] = value;
            }
        }

        public static object GetStaticField(string className, string field)
        {
            lock (_lock)
            {
                _staticFields.TryGetValue(className + "." + field, out var value);
                return value;
            }
        }

        public static void SetStaticField(string className, string field, object value)
        {
            lock (_lock)
            {
                _staticFields[className + "." + field] = value;
            }
        }
    }
}
