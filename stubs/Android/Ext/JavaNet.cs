// Stand-in for Mono.Android: Java.Net.URL (a checked URL text; nothing is fetched).
namespace Java.Net
{
    public partial class URL : Java.Lang.Object
    {
        readonly string spec;

        public URL(string spec)
        {
            if (!System.Uri.TryCreate(spec, System.UriKind.Absolute, out _))
            {
                throw new MalformedURLException("no protocol: " + spec);
            }

            this.spec = spec;
        }

        public override string ToString() => this.spec;
    }

    public partial class MalformedURLException : Java.IO.IOException
    {
        public MalformedURLException(string message) : base(message)
        {
        }
    }
}
