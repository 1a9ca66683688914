// Stand-in for Java.Interop, the layer generated bindings call into JNI through: with no Java VM,
// every call answers a default (null reference, false, 0).
using Android.Runtime;

namespace Java.Interop
{
    public interface IJavaPeerable
    {
        JniObjectReference PeerReference { get; }
        JniPeerMembers JniPeerMembers { get; }
    }

    public enum JniObjectReferenceType
    {
        Invalid = 0,
        Local = 1,
        Global = 2
    }

    public readonly struct JniObjectReference(IntPtr handle, JniObjectReferenceType type = JniObjectReferenceType.Invalid)
    {
        public IntPtr Handle => handle;
        public bool IsValid => handle != IntPtr.Zero;
    }

    public readonly struct JniArgumentValue
    {
        public JniArgumentValue(IntPtr value) { }
        public JniArgumentValue(int value) { }
        public JniArgumentValue(long value) { }
        public JniArgumentValue(bool value) { }
        public JniArgumentValue(double value) { }
        public JniArgumentValue(float value) { }
    }

    public class JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
    {
        public Type ManagedPeerType => managedPeerType;
        public JniType JniPeerType { get; } = new(jniPeerTypeName);
        public JniInstanceMethods InstanceMethods { get; } = new();
        public JniStaticMethods StaticMethods { get; } = new();
        public JniStaticFields StaticFields { get; } = new();

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface) : this(jniPeerTypeName, managedPeerType)
        {
        }

        public class JniType(string name)
        {
            public string Name => name;
            public JniObjectReference PeerReference => default;
        }

        public sealed class JniInstanceMethods
        {
            /// <summary>
            /// No Java object is made, because the reference returned is the invalid default; the
            /// instance methods below likewise do nothing and answer defaults.
            /// </summary>
            public unsafe JniObjectReference StartCreateInstance(string signature, Type declaringType, JniArgumentValue* parameters) => default;
            public unsafe void FinishCreateInstance(string signature, IJavaPeerable self, JniArgumentValue* parameters) { }
            public unsafe JniObjectReference InvokeNonvirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => default;
            public unsafe void InvokeNonvirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { }
            public unsafe bool InvokeNonvirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => false;
            public unsafe void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { }
            public unsafe JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => default;
            public unsafe int InvokeAbstractInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
            public unsafe bool InvokeAbstractBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => false;
        }

        public sealed class JniStaticMethods
        {
            public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => default;
            public unsafe void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) { }
            public unsafe bool InvokeBooleanMethod(string encodedMember, JniArgumentValue* parameters) => false;
            public unsafe int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => 0;
        }

        public sealed class JniStaticFields
        {
            public JniObjectReference GetObjectValue(string encodedMember) => default;
            public void SetValue(string encodedMember, JniObjectReference value) { }
        }
    }

    public static class TypeManager
    {
        /// <summary>
        /// The packages and lookups are dropped here, so nothing is registered and no Java name
        /// resolves through them.
        /// </summary>
        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups) { }

        /// <summary>
        /// The .NET name mapped to the Java name in "java/Name:.NET.Name" entries, or null.
        /// </summary>
        public static string? LookupTypeMapping(string[] mappings, string javaType)
            => mappings.Select(it => it.Split(':')).FirstOrDefault(it => it[0] == javaType)?[1].Replace('/', '+');
    }
}

namespace Android.Runtime
{
    /// <summary>
    /// The peer members generated bindings of Android types create.
    /// </summary>
    public class XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : Java.Interop.JniPeerMembers(jniPeerTypeName, managedPeerType)
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface) : this(jniPeerTypeName, managedPeerType)
        {
        }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// The delegate comes back unchanged, without the wrapper that Xamarin.Android adds to
        /// route exceptions from managed callbacks to AndroidEnvironment.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }
}

public delegate void _JniMarshal_PP_V(IntPtr jnienv, IntPtr klass);
public delegate void _JniMarshal_PPL_V(IntPtr jnienv, IntPtr klass, IntPtr p0);
public delegate bool _JniMarshal_PPL_Z(IntPtr jnienv, IntPtr klass, IntPtr p0);
public delegate void _JniMarshal_PPLL_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
public delegate void _JniMarshal_PPLLL_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2);
public delegate void _JniMarshal_PPLLI_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, int p2);
