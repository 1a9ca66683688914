// Stand-in for Java interop as seen from C# (Java.Lang, Java.IO, Java.Util, Android.Runtime): a
// plain object model with no Java VM behind it; JNI calls answer defaults.
using System.Collections;

namespace Java.Lang
{
    public class Object : IDisposable, Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// This is always IntPtr.Zero, since no Java peer exists behind the object.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        public virtual global::Java.Interop.JniPeerMembers JniPeerMembers => new("java/lang/Object", GetType());

        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual Type ThresholdType => GetType();

        public global::Java.Interop.JniObjectReference PeerReference => default;

        /// <summary>
        /// Dispose releases nothing, because no JNI reference is held.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The managed peer of a Java reference; with no VM behind it there is none.
        /// </summary>
        public static T? GetObject<T>(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class => null;

        public static T? GetObject<T>(IntPtr jnienv, IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class => null;

        protected void SetHandle(IntPtr value, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public static implicit operator Object(string value) => new JavaString(value);

        public static implicit operator Object(int value) => new Integer(value);
    }

    internal class JavaString(string value) : Object
    {
        public override string ToString() => value;
    }

    public class Integer(int value) : Object
    {
        public int IntValue() => value;

        public override string ToString() => value.ToString();
    }

    public class Class : Object
    {
        public readonly Type Type;

        private Class(Type type) => Type = type;

        public static Class FromType(Type type) => new(type);
    }

    public static class JavaSystem
    {
        /// <summary>
        /// This reads the host-driven SystemClock, so time the host lets pass moves it forward,
        /// unlike the device wall clock that Java reads.
        /// </summary>
        public static long CurrentTimeMillis() => Android.OS.SystemClock.Now.ToUnixTimeMilliseconds();
    }

    public class Enum : Object
    {
        public Enum(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public class Throwable : global::System.Exception, Android.Runtime.IJavaObject
    {
        public IntPtr Handle => IntPtr.Zero;

        public void Dispose()
        {
        }

        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }
}

namespace Java.IO
{
    public class File(string path) : Java.Lang.Object
    {
        public string AbsolutePath => global::System.IO.Path.GetFullPath(path);
    }
}

namespace Java.Util
{
    public class ArrayList : Java.Lang.Object, IEnumerable<Java.Lang.Object>
    {
        private readonly List<Java.Lang.Object> _items = new();

        public ArrayList()
        {
        }

        public ArrayList(IEnumerable<Java.Lang.Object> items) => _items.AddRange(items);

        public void Add(Java.Lang.Object item) => _items.Add(item);

        public int Size() => _items.Count;

        public IEnumerable<Java.Lang.Object> ToEnumerable() => _items;

        public IEnumerator<Java.Lang.Object> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
}

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class RegisterAttribute(string name) : Attribute
    {
        public string Name => name;
        public string? Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
        public int ApiSince { get; set; }

        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
            Connector = connector;
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }

    public class RaiseThrowableEventArgs(global::System.Exception exception) : EventArgs
    {
        public global::System.Exception Exception => exception;
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs>? UnhandledExceptionRaiser;

        /// <summary>
        /// What Android does with an exception no one caught: the handlers may mark it handled.
        /// </summary>
        public static bool Raise(global::System.Exception exception)
        {
            var args = new RaiseThrowableEventArgs(exception);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }

    public static class JNIEnv
    {
        public static IntPtr FindClass(string name) => IntPtr.Zero;
        public static void DeleteLocalRef(IntPtr handle) { }
        public static void DeleteGlobalRef(IntPtr handle) { }
        public static IntPtr NewGlobalRef(IntPtr handle) => handle;
        /// <summary>
        /// No string is read from the handle, so any handle gives null here, unlike JNI, which
        /// returns the Java string's text.
        /// </summary>
        public static string? GetString(IntPtr handle, JniHandleOwnership transfer) => null;
        public static IntPtr NewString(string? value) => IntPtr.Zero;
        public static IntPtr ToLocalJniHandle(IJavaObject? value) => IntPtr.Zero;
        public static IntPtr GetMethodID(IntPtr type, string name, string signature) => IntPtr.Zero;
        public static Array? GetArray(IntPtr handle, JniHandleOwnership transfer, Type elementType) => null;
    }

    public class JavaDictionary<TKey, TValue> : Dictionary<TKey, TValue> where TKey : notnull
    {
        public JavaDictionary()
        {
        }

        public JavaDictionary(IDictionary<TKey, TValue> items) : base(items)
        {
        }

        /// <summary>
        /// This is always null, so no dictionary is ever built from a Java map.
        /// </summary>
        public static IDictionary<TKey, TValue>? FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => null;
    }

    public static class Extensions
    {
        /// <summary>
        /// The object as the asked type; there is no Java object to convert.
        /// </summary>
        public static T JavaCast<T>(this IJavaObject? instance) where T : class, IJavaObject => (T)instance!;
    }
}
