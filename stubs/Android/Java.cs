// Stand-in for Mono.Android: Java.Lang, Java.IO, Java.Net and Javax.Net.Ssl (plain .NET objects; Java.IO.File over System.IO).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
    public partial class Object : global::System.Object, IJavaObject, IDisposable
    {
        static long nextHandle = 0x1000;
        IntPtr handle;

        public Object()
        {
            this.handle = new IntPtr(Interlocked.Increment(ref nextHandle));
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            this.handle = handle != IntPtr.Zero ? handle : new IntPtr(Interlocked.Increment(ref nextHandle));
        }

        public IntPtr Handle => this.handle;

        public void Dispose()
        {
            this.Dispose(true);
            this.handle = IntPtr.Zero;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public Class Class => new Class(this.GetType());

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static explicit operator string(Object value) => value?.ToString();

        public static implicit operator Object(bool value) => new Boolean(value);

        public static implicit operator Object(int value) => new Integer(value);

        public static implicit operator Object(long value) => new Long(value);

        public static implicit operator Object(double value) => new Double(value);
    }

    public partial class Class : Object
    {
        public Class(Type type)
        {
            this.Type = type;
        }

        public Type Type { get; }

        public string Name => this.Type.FullName;

        public static Class FromType(Type type) => new Class(type);
    }

    public partial interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        char CharAt(int index);

        int Length();

        ICharSequence SubSequenceFormatted(int start, int end);

        string ToString();
    }

    public partial class String : Object, ICharSequence, IComparable
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        public char CharAt(int index) => this.value[index];

        public int Length() => this.value.Length;

        public ICharSequence SubSequenceFormatted(int start, int end) => new String(this.value.Substring(start, end - start));

        public override string ToString() => this.value;

        public override bool Equals(object obj) => obj is String s && s.value == this.value;

        public override int GetHashCode() => this.value.GetHashCode();

        public int CompareTo(object obj) => string.CompareOrdinal(this.value, obj?.ToString());

        public IEnumerator<char> GetEnumerator() => this.value.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.value.GetEnumerator();
    }

    public partial class Boolean : Object
    {
        public Boolean(bool value)
        {
            this.Value = value;
        }

        public bool Value { get; }

        public override string ToString() => this.Value ? "true" : "false";

        public override bool Equals(object obj) => obj is Boolean b && b.Value == this.Value;

        public override int GetHashCode() => this.Value.GetHashCode();

        public static explicit operator bool(Boolean value) => value.Value;
    }

    public partial class Integer : Object
    {
        public Integer(int value)
        {
            this.Value = value;
        }

        public int Value { get; }

        public override string ToString() => this.Value.ToString();

        public override bool Equals(object obj) => obj is Integer i && i.Value == this.Value;

        public override int GetHashCode() => this.Value;

        public static explicit operator int(Integer value) => value.Value;
    }

    public partial class Long : Object
    {
        public Long(long value)
        {
            this.Value = value;
        }

        public long Value { get; }

        public override string ToString() => this.Value.ToString();

        public override bool Equals(object obj) => obj is Long l && l.Value == this.Value;

        public override int GetHashCode() => this.Value.GetHashCode();
    }

    public partial class Double : Object
    {
        public Double(double value)
        {
            this.Value = value;
        }

        public double Value { get; }

        public override string ToString() => this.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public override bool Equals(object obj) => obj is Double d && d.Value == this.Value;

        public override int GetHashCode() => this.Value.GetHashCode();
    }

    public partial interface IRunnable : IJavaObject
    {
        void Run();
    }

    public partial class Throwable : global::System.Exception, IJavaObject, IDisposable
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, Throwable cause) : base(message, cause)
        {
        }

        public Throwable(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        public IntPtr Handle => new IntPtr(1);

        public void Dispose()
        {
        }
    }

    public partial class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, Throwable cause) : base(message, cause)
        {
        }

        public Exception(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public partial class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }

        public RuntimeException(string message, Throwable cause) : base(message, cause)
        {
        }
    }

    public partial class IllegalStateException : RuntimeException
    {
        public IllegalStateException()
        {
        }

        public IllegalStateException(string message) : base(message)
        {
        }
    }

    public partial class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException()
        {
        }

        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public partial class NullPointerException : RuntimeException
    {
        public NullPointerException()
        {
        }

        public NullPointerException(string message) : base(message)
        {
        }
    }

    public partial class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();

        public static Runtime GetRuntime() => runtime;

        public Process Exec(string command) => new Process(global::Android.Host.Device.Online ? 0 : 1);
    }

    public partial class Process : Object
    {
        readonly int exitValue;

        internal Process(int exitValue)
        {
            this.exitValue = exitValue;
        }

        public int WaitFor() => this.exitValue;
    }
}

namespace Java.IO
{
    public partial interface ISerializable : IJavaObject
    {
    }

    public partial interface IFilenameFilter : IJavaObject
    {
        bool Accept(File dir, string name);
    }

    public partial interface IFileFilter : IJavaObject
    {
        bool Accept(File pathname);
    }

    public partial class IOException : Java.Lang.Exception
    {
        public IOException()
        {
        }

        public IOException(string message) : base(message)
        {
        }

        public IOException(string message, Java.Lang.Throwable cause) : base(message, cause)
        {
        }
    }

    public partial class FileNotFoundException : IOException
    {
        public FileNotFoundException()
        {
        }

        public FileNotFoundException(string message) : base(message)
        {
        }
    }

    public partial class File : Java.Lang.Object, ISerializable, IComparable
    {
        readonly string path;

        public File(string path)
        {
            this.path = path ?? string.Empty;
        }

        public File(string parent, string child)
        {
            this.path = string.IsNullOrEmpty(parent) ? child : System.IO.Path.Combine(parent, child);
        }

        public File(File parent, string child) : this(parent?.Path, child)
        {
        }

        public string Path => this.path;

        public string AbsolutePath => System.IO.Path.GetFullPath(this.path);

        public string Name => System.IO.Path.GetFileName(this.path.TrimEnd('/'));

        public string Parent => System.IO.Path.GetDirectoryName(this.AbsolutePath);

        public bool IsDirectory => System.IO.Directory.Exists(this.path);

        public bool IsFile => System.IO.File.Exists(this.path);

        public bool Exists() => this.IsFile || this.IsDirectory;

        public bool CanWrite() => this.Exists();

        public long Length() => this.IsFile ? new System.IO.FileInfo(this.path).Length : 0;

        public long LastModified() => this.Exists() ? new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(this.path)).ToUnixTimeMilliseconds() : 0;

        public bool Mkdir()
        {
            if (this.Exists())
            {
                return false;
            }

            System.IO.Directory.CreateDirectory(this.path);
            return true;
        }

        public bool Mkdirs() => this.Mkdir();

        public bool CreateNewFile()
        {
            if (this.Exists())
            {
                return false;
            }

            System.IO.File.WriteAllBytes(this.path, Array.Empty<byte>());
            return true;
        }

        public bool Delete()
        {
            if (this.IsFile)
            {
                System.IO.File.Delete(this.path);
                return true;
            }

            if (this.IsDirectory && !System.IO.Directory.EnumerateFileSystemEntries(this.path).Any())
            {
                System.IO.Directory.Delete(this.path);
                return true;
            }

            return false;
        }

        public string[] List() => this.IsDirectory ? System.IO.Directory.GetFileSystemEntries(this.path).Select(System.IO.Path.GetFileName).ToArray() : null;

        public File[] ListFiles() => this.IsDirectory ? System.IO.Directory.GetFileSystemEntries(this.path).Select(p => new File(p)).ToArray() : null;

        public File[] ListFiles(IFilenameFilter filter) => this.ListFiles()?.Where(f => filter.Accept(this, f.Name)).ToArray();

        public File[] ListFiles(IFileFilter filter) => this.ListFiles()?.Where(f => filter.Accept(f)).ToArray();

        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            var dir = directory?.Path ?? System.IO.Path.GetTempPath();
            System.IO.Directory.CreateDirectory(dir);
            var file = new File(System.IO.Path.Combine(dir, prefix + Guid.NewGuid().ToString("N").Substring(0, 12) + (suffix ?? ".tmp")));
            file.CreateNewFile();
            return file;
        }

        public int CompareTo(object obj) => string.CompareOrdinal(this.path, (obj as File)?.path);

        public override string ToString() => this.path;

        public override bool Equals(object obj) => obj is File f && f.path == this.path;

        public override int GetHashCode() => this.path.GetHashCode();
    }
}

namespace Java.Net
{
    public partial class SocketException : Java.IO.IOException
    {
        public SocketException()
        {
        }

        public SocketException(string message) : base(message)
        {
        }
    }

    public partial class ConnectException : SocketException
    {
        public ConnectException()
        {
        }

        public ConnectException(string message) : base(message)
        {
        }
    }

    public partial class UnknownHostException : Java.IO.IOException
    {
        public UnknownHostException()
        {
        }

        public UnknownHostException(string message) : base(message)
        {
        }
    }

    public partial class InterruptedIOException : Java.IO.IOException
    {
        public InterruptedIOException()
        {
        }

        public InterruptedIOException(string message) : base(message)
        {
        }
    }

    public partial class InetAddress : Java.Lang.Object
    {
        InetAddress(string host)
        {
            this.HostName = host;
        }

        public string HostName { get; }

        public string HostAddress => this.HostName == "localhost" ? "127.0.0.1" : "10.0.2.2";

        public static InetAddress GetByName(string host)
        {
            if (!global::Android.Host.Device.Online)
            {
                throw new UnknownHostException("Unable to resolve host \"" + host + "\": No address associated with hostname");
            }

            return new InetAddress(host);
        }

        public override string ToString() => this.HostName + "/" + this.HostAddress;
    }

    public partial class SocketTimeoutException : InterruptedIOException
    {
        public SocketTimeoutException()
        {
        }

        public SocketTimeoutException(string message) : base(message)
        {
        }
    }
}

namespace Javax.Net.Ssl
{
    public partial class SSLException : Java.IO.IOException
    {
        public SSLException()
        {
        }

        public SSLException(string message) : base(message)
        {
        }
    }

    public partial class SSLHandshakeException : SSLException
    {
        public SSLHandshakeException()
        {
        }

        public SSLHandshakeException(string message) : base(message)
        {
        }
    }

    public partial class SSLPeerUnverifiedException : SSLException
    {
        public SSLPeerUnverifiedException()
        {
        }

        public SSLPeerUnverifiedException(string message) : base(message)
        {
        }
    }

    public partial class SSLProtocolException : SSLException
    {
        public SSLProtocolException()
        {
        }

        public SSLProtocolException(string message) : base(message)
        {
        }
    }
}
