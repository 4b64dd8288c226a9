// Stand-in for Mono.Android: Java.Net (URL as checked text, nothing fetched; InetAddress and the socket exceptions).

namespace Java.Net;

public partial class URL : Java.Lang.Object
{
    readonly string spec;

    public URL(string spec)
    {
        // Any absolute URI passes here, unlike Java, which also throws "unknown protocol" for a
        // scheme it has no handler for.
        if (!System.Uri.TryCreate(spec, System.UriKind.Absolute, out _)) throw new MalformedURLException("no protocol: " + spec);
        this.spec = spec;
    }

    public override string ToString() => this.spec;
}

public partial class MalformedURLException(string message) : Java.IO.IOException(message);
public partial class SocketException(string message) : Java.IO.IOException(message);
public partial class ConnectException(string message) : SocketException(message);

public partial class UnknownHostException : Java.IO.IOException
{
    public UnknownHostException(string message) : base(message) { }
}

public partial class InterruptedIOException(string message) : Java.IO.IOException(message);

public partial class InetAddress : Java.Lang.Object
{
    public static InetAddress GetByName(string host)
    {
        if (!global::Android.Host.Device.Online) throw new UnknownHostException("Unable to resolve host \"" + host + "\": No address associated with hostname");
        return new InetAddress();
    }
}

public partial class SocketTimeoutException(string message) : InterruptedIOException(message);
