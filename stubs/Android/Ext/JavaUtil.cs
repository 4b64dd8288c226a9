// Stand-in for Mono.Android: Java.Util (Locale) and Java.Util.Zip (ZipFile over System.IO.Compression).
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;

namespace Java.Util
{
    public partial class Locale : Java.Lang.Object, Java.IO.ISerializable
    {
        Locale(string language, string country)
        {
            this.Language = language;
            this.Country = country;
        }

        public string Language { get; }

        public string Country { get; }

        // The culture of the process; an invariant culture reads as en_US.
        public static Locale Default
        {
            get
            {
                var parts = CultureInfo.CurrentCulture.Name.Split('-');
                return parts[0].Length == 0 ? new Locale("en", "US") : new Locale(parts[0], parts.Length > 1 ? parts[parts.Length - 1].ToUpperInvariant() : string.Empty);
            }
        }

        public string ToLanguageTag() => this.Country.Length > 0 ? this.Language + "-" + this.Country : this.Language;

        public override string ToString() => this.Country.Length > 0 ? this.Language + "_" + this.Country : this.Language;
    }
}

namespace Java.Util.Zip
{
    public partial class ZipException : Java.IO.IOException
    {
        public ZipException(string message) : base(message)
        {
        }
    }

    public partial class ZipEntry : Java.Lang.Object
    {
        internal ZipEntry(ZipArchiveEntry entry)
        {
            this.Name = entry.FullName;
            this.Time = entry.LastWriteTime.ToUnixTimeMilliseconds();
        }

        public string Name { get; }

        // Milliseconds since the epoch (the entry's DOS time read in the local time zone, as Java does).
        public long Time { get; }
    }

    public partial class ZipFile : Java.Lang.Object
    {
        ZipArchive archive;

        public ZipFile(string name)
        {
            if (!File.Exists(name))
            {
                throw new Java.IO.FileNotFoundException(name + " (No such file or directory)");
            }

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
}
