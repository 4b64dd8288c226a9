namespace ZENDENIX.Mobile.Droid
{
	/// <summary>
	/// The photo a camera or gallery request returned; an empty result has no Uri.
	/// </summary>
	public class SavePhotoResult
	{
		public SavePhotoResult()
		{ }

		public SavePhotoResult(Android.Net.Uri uri)
		{
			this.Uri = uri;
		}

		public Android.Net.Uri Uri { get; }

		public bool HasPhoto => this.Uri != null;
	}
}
