// Stand-in for Mono.Android: Android.Media (ExifInterface reading and writing the JPEG Exif orientation tag; MediaRecorder writing an AMR file; MediaPlayer "playing" for a moment on a timer).
using System;
using System.IO;
using System.Threading;
using Android.Content;

namespace Android.Media;

public partial class ExifInterface : Java.Lang.Object
{
    public const string TagOrientation = "Orientation";
    const int OrientationTag = 0x0112;
    int? orientation;

    public ExifInterface(string filename)
    {
        if (filename == null) throw new Java.Lang.NullPointerException("filename cannot be null");
        if (!File.Exists(filename)) throw new Java.IO.FileNotFoundException(filename);
        this.orientation = ReadOrientation(File.ReadAllBytes(filename));
    }

    /// <summary>
    /// Only the orientation tag is read from the file; any other tag gives defaultValue, whereas
    /// Android's ExifInterface reads every tag the file holds.
    /// </summary>
    public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation ? this.orientation ?? defaultValue : defaultValue;

    // Walks the JPEG segments to the APP1 "Exif" segment, then IFD0 to its Orientation entry.
    static int? ReadOrientation(byte[] b)
    {
        if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return null;
        var pos = 2;
        while (pos + 4 <= b.Length && b[pos] == 0xFF && b[pos + 1] != 0xDA && b[pos + 1] != 0xD9)
        {
            if (b[pos + 1] == 0xE1 && pos + 10 <= b.Length && b[pos + 4] == 'E' && b[pos + 5] == 'x' && b[pos + 6] == 'i' && b[pos + 7] == 'f' && b[pos + 8] == 0 && b[pos + 9] == 0)
            {
                var tiff = pos + 10;
                var little = b[tiff] == 'I';
                var ifd = tiff + (int)U32(b, tiff + 4, little);
                for (var entry = ifd + 2; ifd + 2 <= b.Length && entry + 12 <= b.Length && entry < ifd + 2 + U16(b, ifd, little) * 12; entry += 12)
                {
                    if (U16(b, entry, little) == OrientationTag) return U16(b, entry + 8, little);
                }

                return null;
            }

            pos += 2 + ((b[pos + 2] << 8) | b[pos + 3]);
        }

        return null;
    }

    static int U16(byte[] b, int i, bool little) => little ? b[i] | b[i + 1] << 8 : b[i] << 8 | b[i + 1];

    static uint U32(byte[] b, int i, bool little) => little
        ? (uint)(b[i] | b[i + 1] << 8 | b[i + 2] << 16 | b[i + 3] << 24)
        : (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);
}

public enum AudioSource { Mic = 1 }
public enum OutputFormat { AmrNb = 3 }
public enum AudioEncoder { AmrNb = 1 }

public partial class MediaRecorder : Java.Lang.Object
{
    enum State { Initial, SourceSet, FormatSet, Prepared, Recording, Released }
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

    public void SetAudioEncoder(AudioEncoder audioEncoder) => this.Expect(State.FormatSet);

    public void SetOutputFile(string path)
    {
        this.Expect(State.FormatSet);
        this.path = path;
    }

    public void Prepare()
    {
        this.Expect(State.FormatSet);
        if (this.path == null) throw new Java.Lang.IllegalStateException("No output file");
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
        // At least one frame is always written, so a stop right after start still leaves a file,
        // whereas Android's MediaRecorder throws a RuntimeException when no valid audio was
        // received.
        var frames = Math.Max(1, (int)((DateTime.UtcNow - this.started).TotalMilliseconds / 20));
        var frame = new byte[32];
        frame[0] = 0x3C;
        using (var file = new FileStream(this.path, FileMode.Append))
        {
            for (var i = 0; i < frames; i++) file.Write(frame, 0, frame.Length);
        }

        this.state = State.Initial;
    }

    public void Reset()
    {
        this.Expect(State.Initial, State.SourceSet, State.FormatSet, State.Prepared, State.Recording);
        this.path = null;
        this.state = State.Initial;
    }

    public void Release() => this.state = State.Released;

    void Expect(params State[] allowed)
    {
        if (Array.IndexOf(allowed, this.state) < 0) throw new Java.Lang.IllegalStateException($"MediaRecorder called in state {this.state}");
    }
}

public partial class MediaPlayer : Java.Lang.Object
{
    const int PlayMilliseconds = 100;
    Timer timer;
    bool playing;
    bool released;
    public event EventHandler Completion;
    /// <summary>
    /// The resource id is never looked up, so this never gives null, whereas Android returns null
    /// when the resource cannot be opened.
    /// </summary>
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
        if (this.released) throw new Java.Lang.IllegalStateException("MediaPlayer released");
        this.playing = true;
        this.timer?.Dispose();
        // Completion always comes 100 ms after Start, whatever the content's real length.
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
            if (this.released || !this.playing) return;
            this.playing = false;
            this.Completion?.Invoke(this, EventArgs.Empty);
        }
    }
}
