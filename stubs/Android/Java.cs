// Stand-in for Mono.Android: Java.Lang (plain .NET objects and exceptions).
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;

namespace Java.Lang;

public partial class Object : global::System.Object, IJavaObject, IDisposable
{
    static long nextHandle = 0x1000;
    IntPtr handle;
    public Object() => this.handle = new IntPtr(Interlocked.Increment(ref nextHandle));
    /// <summary>
    /// The transfer argument is ignored and a zero handle is replaced by a counter value; in
    /// Mono.Android, Handle is a JNI reference.
    /// </summary>
    public Object(IntPtr handle, JniHandleOwnership transfer) => this.handle = handle != IntPtr.Zero ? handle : new IntPtr(Interlocked.Increment(ref nextHandle));
    public IntPtr Handle => this.handle;

    public void Dispose()
    {
        this.Dispose(true);
        this.handle = IntPtr.Zero;
    }

    protected virtual void Dispose(bool disposing) { }
    public static implicit operator Object(string value) => value == null ? null : new String(value);
}

public partial class Class(Type type) : Object
{
    public Type Type { get; } = type;
    public static Class FromType(Type type) => new Class(type);
}

public partial interface ICharSequence : IJavaObject, IEnumerable<char>
{
    string ToString();
}

public partial class String : Object, ICharSequence, IComparable
{
    readonly string value;
    public String(string value) => this.value = value ?? string.Empty;
    public override string ToString() => this.value;
    public override bool Equals(object obj) => obj is String s && s.value == this.value;
    public override int GetHashCode() => this.value.GetHashCode();
    public int CompareTo(object obj) => string.CompareOrdinal(this.value, obj?.ToString());
    public IEnumerator<char> GetEnumerator() => this.value.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.value.GetEnumerator();
}

public partial class Throwable : global::System.Exception, IJavaObject, IDisposable
{
    public Throwable() { }
    public Throwable(string message) : base(message) { }
    public IntPtr Handle => new IntPtr(1);
    public void Dispose() { }
}

public partial class Exception : Throwable
{
    public Exception(string message) : base(message) { }
}

public partial class RuntimeException(string message) : Exception(message);
public partial class IllegalStateException(string message) : RuntimeException(message);
public partial class IllegalArgumentException(string message) : RuntimeException(message);
public partial class NullPointerException(string message) : RuntimeException(message);

public partial class Runtime : Object
{
    static readonly Runtime runtime = new Runtime();
    public static Runtime GetRuntime() => runtime;
    /// <summary>
    /// The command is never run: the exit value is 0 when Device.Online is true and 1 otherwise,
    /// and Destroy does nothing.
    /// </summary>
    public Process Exec(string command) => new Process(global::Android.Host.Device.Online ? 0 : 1);
}

public partial class Process : Object
{
    readonly int exitValue;
    internal Process(int exitValue) => this.exitValue = exitValue;
    public int WaitFor() => this.exitValue;
    public void Destroy() { }
}
