using Android.OS;

namespace ZENDENIX.Mobile.Droid
{
	/// <summary>
	/// The app's folders: temp and cache folders under the app's external files folder, and the
	/// device's public camera and picture folders. Each folder exists once read.
	/// </summary>
	public class DirectoryCatalog
	{
		public static DirectoryCatalog Current { get; } = new DirectoryCatalog();

		public string AudioTempDirectory => AppDirectory("audio-temp");
		public string FileCacheDirectory => AppDirectory("file-cache");
		public string ImageTempDirectory => AppDirectory("image-temp");
		public string DcimDirectory => Create(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDcim));
		public string ImageDirectory => Create(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures));

		static string AppDirectory(string name)
		{
			return Create(new Java.IO.File(Android.App.Application.Context.GetExternalFilesDir(null), name));
		}

		static string Create(Java.IO.File dir)
		{
			dir.Mkdirs();
			return dir.AbsolutePath;
		}
	}
}
