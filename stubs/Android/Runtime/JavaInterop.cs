// Stand-in for Android's API: Java.Interop's peer types, reaching the plain Java stand-in (JavaEngine).
using System;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable
    {
        JniObjectReference PeerReference { get; }
        JniPeerMembers JniPeerMembers { get; }
    }

    public enum JniObjectReferenceType
    {
        Invalid = 0,
        Local = 1,
        Global = 2,
        WeakGlobal = 3,
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle, JniObjectReferenceType type = JniObjectReferenceType.Local)
        {
            Handle = handle;
            Type = type;
        }

        public IntPtr Handle { get; }
        public JniObjectReferenceType Type { get; }
        public bool IsValid => Handle != IntPtr.Zero;
    }

    public struct JniArgumentValue
    {
        private readonly long _integral;
        private readonly double _floating;

        public JniArgumentValue(bool value) { _integral = value ? 1 : 0; _floating = 0; }
        public JniArgumentValue(int value) { _integral = value; _floating = 0; }
        public JniArgumentValue(long value) { _integral = value; _floating = 0; }
        public JniArgumentValue(float value) { _integral = 0; _floating = value; }
        public JniArgumentValue(double value) { _integral = 0; _floating = value; }
        public JniArgumentValue(IntPtr value) { _integral = value.ToInt64(); _floating = 0; }
        public JniArgumentValue(JniObjectReference value) { _integral = value.Handle.ToInt64(); _floating = 0; }

        public override string ToString()
        {
            return _floating != 0 ? _floating.ToString() : _integral.ToString();
        }
    }

    public sealed class JniType
    {
        internal JniType(string name)
        {
            Name = name;
            // A class handle is made for any name, even one no Java class has. The real JniType
            // throws when the class cannot be found.
            PeerReference = new JniObjectReference(JavaEngine.ClassOf(name), JniObjectReferenceType.Global);
        }

        public string Name { get; }
        public JniObjectReference PeerReference { get; }
    }

    /// <summary>The member table of one Java class; every call through it reaches JavaEngine.</summary>
    public class JniPeerMembers
    {
        private JniType _type;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            InstanceFields = new JniInstanceFields(this);
            StaticFields = new JniStaticFields(this);
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType => _type ?? (_type = new JniType(JniPeerTypeName));
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniInstanceFields InstanceFields { get; }
        public JniStaticFields StaticFields { get; }

        internal void Record(string kind, string member)
        {
            JavaEngine.Record(JniPeerTypeName + "." + member + " (" + kind + ")");
        }
    }

    public sealed class JniInstanceMethods
    {
        private readonly JniPeerMembers _members;

        internal JniInstanceMethods(JniPeerMembers members)
        {
            _members = members;
        }

        public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
        {
            // The constructor signature is only recorded; the arguments and declaringType are
            // ignored, and a bare object of the class is made.
            _members.Record("new", "<init>." + constructorSignature);
            return new JniObjectReference(JavaEngine.NewObject(_members.JniPeerTypeName));
        }

        /// <summary>
        /// No Java constructor runs here. The new handle is only tied to its managed peer, so later
        /// field reads on it start empty.
        /// </summary>
        public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
        {
            JavaEngine.RegisterPeer(self.PeerReference.Handle, self, _members.JniPeerTypeName);
        }

        /// <summary>
        /// Every Invoke…Method in these tables only records the call and answers false, zero or an
        /// invalid reference. No Java method body runs, unlike Java.Interop, which calls into the
        /// Java side.
        /// </summary>
        public unsafe void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("virtual", encodedMember); }
        public unsafe bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("virtual", encodedMember); return false; }
        public unsafe int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("virtual", encodedMember + Arguments(encodedMember, parameters)); return 0; }

        /// <summary>The arguments as the Java side sees them (a byte array as Base64), one per type in the signature.</summary>
        private static unsafe string Arguments(string encodedMember, JniArgumentValue* parameters)
        {
            var text = "";
            var signature = encodedMember.Substring(encodedMember.IndexOf('(') + 1);
            for (int i = 0, n = 0; parameters != null && signature[i] != ')'; i++)
            {
                var raw = parameters[n++].ToString();
                var reference = signature[i] == '[' || signature[i] == 'L';
                while (signature[i] == '[')
                {
                    i++;
                }
                if (signature[i] == 'L')
                {
                    i = signature.IndexOf(';', i);
                }
                var value = reference ? JavaEngine.Get(new IntPtr(long.Parse(raw)))?.Value : raw;
                text += " " + (value is byte[] bytes ? Convert.ToBase64String(bytes) : value);
            }
            return text;
        }
        public unsafe long InvokeVirtualInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("virtual", encodedMember); return 0; }
        public unsafe float InvokeVirtualSingleMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("virtual", encodedMember); return 0; }
        public unsafe JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("virtual", encodedMember); return default(JniObjectReference); }

        public unsafe void InvokeNonvirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("nonvirtual", encodedMember); }
        public unsafe bool InvokeNonvirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("nonvirtual", encodedMember); return false; }
        public unsafe int InvokeNonvirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("nonvirtual", encodedMember); return 0; }
        public unsafe float InvokeNonvirtualSingleMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("nonvirtual", encodedMember); return 0; }
        public unsafe JniObjectReference InvokeNonvirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("nonvirtual", encodedMember); return default(JniObjectReference); }

        public unsafe void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("abstract", encodedMember); }
        public unsafe int InvokeAbstractInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { _members.Record("abstract", encodedMember); return 0; }
    }

    public sealed class JniStaticMethods
    {
        private readonly JniPeerMembers _members;

        internal JniStaticMethods(JniPeerMembers members)
        {
            _members = members;
        }

        public unsafe void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) { _members.Record("static", encodedMember); }
        public unsafe int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) { _members.Record("static", encodedMember); return 0; }
        public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) { _members.Record("static", encodedMember); return default(JniObjectReference); }
    }

    public sealed class JniInstanceFields
    {
        private readonly JniPeerMembers _members;

        internal JniInstanceFields(JniPeerMembers members)
        {
            _members = members;
        }

        private static T Get<T>(string encodedMember, IJavaPeerable self)
        {
            var value = JavaEngine.GetField(self.PeerReference.Handle, encodedMember);
            return value is T t ? t : default(T);
        }

        public int GetInt32Value(string encodedMember, IJavaPeerable self) => Get<int>(encodedMember, self);
        public long GetInt64Value(string encodedMember, IJavaPeerable self) => Get<long>(encodedMember, self);
        public float GetSingleValue(string encodedMember, IJavaPeerable self) => Get<float>(encodedMember, self);
        public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self) => new JniObjectReference(Get<IntPtr>(encodedMember, self));

        public void SetValue(string encodedMember, IJavaPeerable self, int value) => JavaEngine.SetField(self.PeerReference.Handle, encodedMember, value);
        public void SetValue(string encodedMember, IJavaPeerable self, long value) => JavaEngine.SetField(self.PeerReference.Handle, encodedMember, value);
        public void SetValue(string encodedMember, IJavaPeerable self, float value) => JavaEngine.SetField(self.PeerReference.Handle, encodedMember, value);
        public void SetValue(string encodedMember, IJavaPeerable self, JniObjectReference value) => JavaEngine.SetField(self.PeerReference.Handle, encodedMember, value.Handle);
    }

    public sealed class JniStaticFields
    {
        private readonly JniPeerMembers _members;

        internal JniStaticFields(JniPeerMembers members)
        {
            _members = members;
        }

        private T Get<T>(string encodedMember)
        {
            var value = JavaEngine.GetStaticField(_members.JniPeerTypeName, encodedMember);
            return value is T t ? t : default(T);
        }

        public bool GetBooleanValue(string encodedMember) => Get<bool>(encodedMember);
        public float GetSingleValue(string encodedMember) => Get<float>(encodedMember);
        public JniObjectReference GetObjectValue(string encodedMember) => new JniObjectReference(Get<IntPtr>(encodedMember));
        public void SetValue(string encodedMember, bool value) => JavaEngine.SetStaticField(_members.JniPeerTypeName, encodedMember, value);
        public void SetValue(string encodedMember, float value) => JavaEngine.SetStaticField(_members.JniPeerTypeName, encodedMember, value);
        public void SetValue(string encodedMember, JniObjectReference value) => JavaEngine.SetStaticField(_members.JniPeerTypeName, encodedMember, value.Handle);
    }

    /// <summary>Names a method as Java sees it (Mono.Android.Export).</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
