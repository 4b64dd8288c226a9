// Stand-in for Mono.Android: Android.Media (ExifInterface reading and writing the JPEG Exif orientation tag; MediaRecorder writing an AMR file; MediaPlayer "playing" for a moment on a timer).
using System;
using System.IO;
using System.Threading;
using Android.Content;

namespace Android.Media
{
    public partial class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        const int OrientationTag = 0x0112;

        readonly string filename;
        int? orientation;

        public ExifInterface(string filename)
        {
            if (filename == null)
            {
                throw new Java.Lang.NullPointerException("filename cannot be null");
            }

            if (!File.Exists(filename))
            {
                throw new Java.IO.FileNotFoundException(filename);
            }

            this.filename = filename;
            this.orientation = ReadOrientation(File.ReadAllBytes(filename));
        }

        public string GetAttribute(string tag) => tag == TagOrientation ? this.orientation?.ToString() : null;

        public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation ? this.orientation ?? defaultValue : defaultValue;

        public void SetAttribute(string tag, string value)
        {
            if (tag == TagOrientation)
            {
                this.orientation = value == null ? null : int.Parse(value);
            }
        }

        public void SaveAttributes()
        {
            var bytes = File.ReadAllBytes(this.filename);
            if (bytes.Length < 2 || bytes[0] != 0xFF || bytes[1] != 0xD8)
            {
                throw new Java.IO.IOException("ExifInterface only supports saving attributes on JPEG formats.");
            }

            File.WriteAllBytes(this.filename, WriteOrientation(bytes, this.orientation ?? 1));
        }

        // Walks the JPEG segments to the APP1 "Exif" segment; returns (start of TIFF header, segment start, segment length) or null.
        static (int tiff, int segment, int length)? FindExif(byte[] b)
        {
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8)
            {
                return null;
            }

            var pos = 2;
            while (pos + 4 <= b.Length && b[pos] == 0xFF)
            {
                var marker = b[pos + 1];
                if (marker == 0xDA || marker == 0xD9)
                {
                    break;
                }

                var length = (b[pos + 2] << 8) | b[pos + 3];
                if (marker == 0xE1 && pos + 10 <= b.Length && b[pos + 4] == 'E' && b[pos + 5] == 'x' && b[pos + 6] == 'i' && b[pos + 7] == 'f' && b[pos + 8] == 0 && b[pos + 9] == 0)
                {
                    return (pos + 10, pos, length + 2);
                }

                pos += 2 + length;
            }

            return null;
        }

        // Returns the offset of IFD0's Orientation entry, or -1.
        static int FindOrientationEntry(byte[] b, int tiff, out bool little)
        {
            little = b[tiff] == 'I';
            var ifd = tiff + (int)U32(b, tiff + 4, little);
            if (ifd + 2 > b.Length)
            {
                return -1;
            }

            var count = U16(b, ifd, little);
            for (var i = 0; i < count; i++)
            {
                var entry = ifd + 2 + i * 12;
                if (entry + 12 > b.Length)
                {
                    break;
                }

                if (U16(b, entry, little) == OrientationTag)
                {
                    return entry;
                }
            }

            return -1;
        }

        static int? ReadOrientation(byte[] b)
        {
            var exif = FindExif(b);
            if (exif == null)
            {
                return null;
            }

            var entry = FindOrientationEntry(b, exif.Value.tiff, out var little);
            return entry < 0 ? null : U16(b, entry + 8, little);
        }

        static byte[] WriteOrientation(byte[] b, int value)
        {
            var exif = FindExif(b);
            if (exif != null)
            {
                var entry = FindOrientationEntry(b, exif.Value.tiff, out var little);
                if (entry >= 0)
                {
                    var copy = (byte[])b.Clone();
                    copy[entry + 8] = (byte)(little ? value : value >> 8);
                    copy[entry + 9] = (byte)(little ? value >> 8 : value);
                    return copy;
                }
            }

            // No Orientation entry to patch: a new Exif segment holding only the Orientation tag takes the place of the old one (other Exif tags are dropped).
            var segment = new byte[]
            {
                0xFF, 0xE1, 0x00, 0x22, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
                (byte)'M', (byte)'M', 0x00, 0x2A, 0x00, 0x00, 0x00, 0x08,
                0x00, 0x01,
                0x01, 0x12, 0x00, 0x03, 0x00, 0x00, 0x00, 0x01, (byte)(value >> 8), (byte)value, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00,
            };
            using var result = new MemoryStream();
            result.Write(b, 0, 2);
            result.Write(segment, 0, segment.Length);
            if (exif == null)
            {
                result.Write(b, 2, b.Length - 2);
            }
            else
            {
                result.Write(b, 2, exif.Value.segment - 2);
                var rest = exif.Value.segment + exif.Value.length;
                result.Write(b, rest, b.Length - rest);
            }

            return result.ToArray();
        }

        static int U16(byte[] b, int i, bool little) => little ? b[i] | b[i + 1] << 8 : b[i] << 8 | b[i + 1];

        static uint U32(byte[] b, int i, bool little) => little
            ? (uint)(b[i] | b[i + 1] << 8 | b[i + 2] << 16 | b[i + 3] << 24)
            : (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);
    }

    public enum AudioSource
    {
        Default = 0,
        Mic = 1,
    }

    public enum OutputFormat
    {
        Default = 0,
        ThreeGpp = 1,
        AmrNb = 3,
    }

    public enum AudioEncoder
    {
        Default = 0,
        AmrNb = 1,
    }

    public partial class MediaRecorder : Java.Lang.Object
    {
        enum State
        {
            Initial,
            SourceSet,
            FormatSet,
            Prepared,
            Recording,
            Released,
        }

        State state;
        string path;
        DateTime started;

        public void SetAudioSource(AudioSource audioSource)
        {
            this.Expect(State.Initial, State.SourceSet);
            this.state = State.SourceSet;
        }

        public void SetOutputFormat(OutputFormat outputFormat)
        {
            this.Expect(State.SourceSet);
            this.state = State.FormatSet;
        }

        public void SetAudioEncoder(AudioEncoder audioEncoder)
        {
            this.Expect(State.FormatSet);
        }

        public void SetOutputFile(string path)
        {
            this.Expect(State.FormatSet);
            this.path = path;
        }

        public void Prepare()
        {
            this.Expect(State.FormatSet);
            if (this.path == null)
            {
                throw new Java.Lang.IllegalStateException("No output file");
            }

            File.WriteAllBytes(this.path, Array.Empty<byte>());
            this.state = State.Prepared;
        }

        public void Start()
        {
            this.Expect(State.Prepared);
            File.WriteAllText(this.path, "#!AMR\n");
            this.started = DateTime.UtcNow;
            this.state = State.Recording;
        }

        // Writes one silent AMR-NB 12.2 kbit/s frame for each 20 ms recorded.
        public void Stop()
        {
            this.Expect(State.Recording);
            var frames = Math.Max(1, (int)((DateTime.UtcNow - this.started).TotalMilliseconds / 20));
            var frame = new byte[32];
            frame[0] = 0x3C;
            using (var file = new FileStream(this.path, FileMode.Append))
            {
                for (var i = 0; i < frames; i++)
                {
                    file.Write(frame, 0, frame.Length);
                }
            }

            this.state = State.Initial;
        }

        public void Reset()
        {
            this.Expect(State.Initial, State.SourceSet, State.FormatSet, State.Prepared, State.Recording);
            this.path = null;
            this.state = State.Initial;
        }

        public void Release()
        {
            this.state = State.Released;
        }

        void Expect(params State[] allowed)
        {
            if (Array.IndexOf(allowed, this.state) < 0)
            {
                throw new Java.Lang.IllegalStateException($"MediaRecorder called in state {this.state}");
            }
        }
    }

    public partial class MediaPlayer : Java.Lang.Object
    {
        // How long a sound "plays" on the stand-in device.
        const int PlayMilliseconds = 100;

        Timer timer;
        bool playing;
        bool released;

        public event EventHandler Completion;

        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer();

        // Null when the content cannot be opened, as on Android.
        public static MediaPlayer Create(Context context, Android.Net.Uri uri)
        {
            try
            {
                using (context.ContentResolver.OpenInputStream(uri))
                {
                    return new MediaPlayer();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Start()
        {
            if (this.released)
            {
                throw new Java.Lang.IllegalStateException("MediaPlayer released");
            }

            this.playing = true;
            this.timer?.Dispose();
            this.timer = new Timer(_ => this.Complete(), null, PlayMilliseconds, Timeout.Infinite);
        }

        public void Release()
        {
            this.released = true;
            this.timer?.Dispose();
        }

        void Complete()
        {
            lock (Android.Host.Device.UiLock)
            {
                if (this.released || !this.playing)
                {
                    return;
                }

                this.playing = false;
                this.Completion?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
