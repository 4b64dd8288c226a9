// Stand-in for Mono.Android: Java.Util.Zip (ZipFile over System.IO.Compression).
using System.IO;
using System.IO.Compression;

namespace Java.Util.Zip;

public partial class ZipException(string message) : Java.IO.IOException(message);

public partial class ZipEntry : Java.Lang.Object
{
    internal ZipEntry(ZipArchiveEntry entry) => this.Time = entry.LastWriteTime.ToUnixTimeMilliseconds();

    // Milliseconds since the epoch (the entry's DOS time read in the local time zone, as Java does).
    public long Time { get; }
}

public partial class ZipFile : Java.Lang.Object
{
    ZipArchive archive;

    public ZipFile(string name)
    {
        if (!File.Exists(name)) throw new Java.IO.FileNotFoundException(name + " (No such file or directory)");

        try
        {
            this.archive = System.IO.Compression.ZipFile.OpenRead(name);
        }
        catch (InvalidDataException e)
        {
            throw new ZipException(e.Message);
        }
    }

    public ZipEntry GetEntry(string name)
    {
        // A null name throws ArgumentNullException from System.IO.Compression in this stub, unlike
        // Java, whose getEntry throws NullPointerException.
        var entry = this.Open().GetEntry(name);
        return entry == null ? null : new ZipEntry(entry);
    }

    public void Close()
    {
        this.archive?.Dispose();
        this.archive = null;
    }

    ZipArchive Open() => this.archive ?? throw new Java.Lang.IllegalStateException("zip file closed");
}
