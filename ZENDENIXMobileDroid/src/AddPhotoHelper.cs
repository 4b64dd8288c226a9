/*
 * Lets the user add images from the camera or the image picker, turns the returned activity
 * results into SavePhotoResult values, and can shrink an existing photo file in place.
 * ShowPhotoOrAlbumToast builds a sliding dialog whose buttons call OpenCamera or OpenGallery on
 * the current fragment or activity, passing one request code for both sources. The camera path
 * writes into a caller-supplied file exposed through ContentHelper's FileProvider authority.
 * Later, the result handler falls back to that file when the returned intent carries no URI.
 * Resizing decodes the file, scales it, re-applies the EXIF rotation and rewrites it as JPEG.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Views;

using AndroidX.Core.Content;

namespace ZENDENIX.Mobile.Droid
{
    [SuppressMessage("Code Smell", "S1104:Fields should not have public accessibility", Justification = "Xamarin code")]
    [SuppressMessage("Style", "CA1416:This call site is reachable on all platforms. 'GetExternalFilesDir(string?)' is unsupported on: 'ios' 14.0 and later", Justification = "Planned on fixing")]
    public static class AddPhotoHelper
    {
        /// <summary>
        /// Request codes for StartActivityForResult; the four values differ, so a result callback
        /// can tell which kind of pick came back.
        /// </summary>
        public const int REQUEST_CODE_PROFILE_PHOTO = 100;
        public const int REQUEST_CODE_PROFILE_LOGO = 101;
        public const int REQUEST_CODE_PHOTO = 1389;
        public const int REQUEST_CODE_PHOTOS = 1390;

        /// <summary>
        /// The same requestCode and cameraFile feed both buttons, so one result handler serves both
        /// sources: ProcessCameraOrGalleryPhotoResult uses cameraFile only when the returned intent
        /// has no data URI.
        /// </summary>
        public static void ShowPhotoOrAlbumToast(string title, int requestCode, Java.IO.File cameraFile)
        {
            var args = new NotificationArgs
            {
                Title = title,
                NegativeButtonText = "Cancel"
            };
            args.PositiveActionsContentView = ApplicationContext.Activity.LayoutInflater.Inflate(Resource.Layout.AddPhotoSlidingDialog, null);

            var cameraButton = args.PositiveActionsContentView.FindViewById<Android.Widget.Button>(Resource.Id.TakeNewPhoto);
            // When no app answers the image-capture intent, the camera button is hidden and only
            // the gallery choice remains.
            if (CameraIsSupported())
            {
                cameraButton.Click += (sender, e) =>
                {
                    // Launching from the active fragment makes Android deliver the result to that
                    // fragment's result callback instead of only to the activity.
                    if (NavigationHelper.InFragment)
                        AddPhotoHelper.OpenCamera(NavigationHelper.CurrentFragment, requestCode, cameraFile);
                    else
                        AddPhotoHelper.OpenCamera(ApplicationContext.Activity, requestCode, cameraFile);
                    // CustomDialogListener is read at click time, after Show at the end of this
                    // method has run.
                    args.CustomDialogListener.Dismiss();
                };
            }
            else
                cameraButton.Visibility = ViewStates.Gone;

            var photosButton = args.PositiveActionsContentView.FindViewById<Android.Widget.Button>(Resource.Id.TakePhotoFromGallery);
            photosButton.Click += (sender, e) =>
            {
                if (NavigationHelper.InFragment)
                    AddPhotoHelper.OpenGallery(NavigationHelper.CurrentFragment, "Add a Photo", requestCode);
                else
                    AddPhotoHelper.OpenGallery(ApplicationContext.Activity, "Add a Photo", requestCode);
                args.CustomDialogListener.Dismiss();
            };

            ApplicationContext.Activity.CustomDialogBuilder().Show(args);
        }

        /// <summary>
        /// Besides attaching the output URI, grants read and write access on it to every package
        /// that resolves the capture intent, so whichever camera app is picked can write into this
        /// app's FileProvider file.
        /// </summary>
        public static void OpenCamera(Fragment context, int requestCode, Java.IO.File destination)
        {
            var activity = ApplicationContext.Activity;
            var intent = new Intent(MediaStore.ActionImageCapture);

            var photoUri = FileProvider.GetUriForFile(activity, ContentHelper.FileSharingPermission, destination);

            IList<ResolveInfo> resInfoList =
                Android.App.Application.Context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchAll);
            foreach (ResolveInfo resolveInfo in resInfoList)
            {
                string packageName = resolveInfo.ActivityInfo.PackageName;
                Android.App.Application.Context.GrantUriPermission(packageName, photoUri, ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
            }

            intent.PutExtra(MediaStore.ExtraOutput, photoUri);

            // A false return is treated as no camera app and shown as a warning.
            if (!context.TryLaunchIntentForResult(intent, requestCode))
                activity.NotificationDialogBuilder().Warning("No camera found");

        }
        /// <summary>
        /// Same capture intent and output URI as the fragment overload, but without the per-package
        /// permission grants.
        /// </summary>
        public static void OpenCamera(Activity context, int requestCode, Java.IO.File destination)
        {
            var intent = new Intent(MediaStore.ActionImageCapture);

            var photoUri = FileProvider.GetUriForFile(context, ContentHelper.FileSharingPermission, destination);

            intent.PutExtra(MediaStore.ExtraOutput, photoUri);

            if (!context.TryLaunchIntentForResult(intent, requestCode))
                context.NotificationDialogBuilder().Warning("No camera found");
        }
        public static void OpenGallery(Fragment context, string title, int requestCode, bool multiple = false)
        {
            if (context == null)
                return;

            var intent = new Intent();
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraAllowMultiple, multiple);
            intent.SetAction(Intent.ActionGetContent);

            context.StartActivityForResult(Intent.CreateChooser(intent, title), requestCode);
        }
        public static void OpenGallery(Activity context, string title, int requestCode, bool multiple = false)
        {
            var intent = new Intent();
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraAllowMultiple, multiple);
            intent.SetAction(Intent.ActionGetContent);

            context.StartActivityForResult(Intent.CreateChooser(intent, title), requestCode);
        }

        /// <summary>
        /// Returns an empty SavePhotoResult when the result is not Ok, or when neither the intent
        /// nor photoFile supplies an image. If the intent or its Data is null, as after a capture
        /// that wrote into photoFile, the file's FileProvider URI is used; otherwise data.Data wins
        /// over the file.
        /// </summary>
        public static SavePhotoResult ProcessCameraOrGalleryPhotoResult(Result resultCode, Intent data, Java.IO.File photoFile)
        {
            if (resultCode == Result.Ok)
            {
                // if data is null, use file
                var useFile = data == null || data.Data == null;
                var none = useFile && photoFile == null;

                if (!none)
                {
                    // take it
                    var photoUri = useFile ? ContentHelper.GetFileUri(photoFile) : data.Data;

                    return new SavePhotoResult(photoUri);
                }
            }

            return new SavePhotoResult();
        }
        /// <summary>
        /// Multiple selections arrive as ClipData items, each becoming one result in item order; a
        /// single pick arrives in intent.Data. A result other than Ok yields an empty list.
        /// </summary>
        public static List<SavePhotoResult> ProcessGalleryPhotoResults(Result resultCode, Intent intent)
        {
            var results = new List<SavePhotoResult>();

            if (resultCode == Result.Ok)
            {
                if (intent.ClipData != null && intent.ClipData.ItemCount > 0)
                {
                    for (int i = 0; i < intent.ClipData.ItemCount; i++)
                    {
                        Android.Content.ClipData.Item next = intent.ClipData.GetItemAt(i);
                        results.Add(new SavePhotoResult(next.Uri));
                    }
                }
                else if (intent.Data != null)
                    results.Add(new SavePhotoResult(intent.Data));
            }

            return results;
        }

        /// <summary>
        /// Runs the resize on a thread-pool task and blocks the caller with Wait until it ends.
        /// success becomes true only when the lambda reaches its end without throwing, which also
        /// covers the cases where nothing was written.
        /// </summary>
        public static bool ResizeAndOverwriteExistingPhoto(string filePath)
        {
            bool success = false;

            TaskActionsDroid.LogExceptions(System.Threading.Tasks.Task.Run(() =>
            {
                // The reason for this constant is a bug with the way existsing photos are rotatd
                // if the photo is resized to full size, the rotation is done properly
                // Anything smaller, the rotation of the photo does not change.  Photo orientation stays in the orientation that is was takend
                // At first praising the google app gods that this was possible, after reading this, we have determined for the case of
                // HPRO-15524, to just resize all photos for this job to 720 and work through that bug later, because queuing photos for
                // resize purposes is a pain and all we really want to do is present photos at a reasonable size
                const int MAX_WIDTH_SCALE = 721;
                var bytes = ResizeExistingPhoto(filePath, MAX_WIDTH_SCALE);
                // Null or empty bytes leave the file untouched; when the image was already narrow
                // enough, the original bytes are written back unchanged.
                if (bytes != null && bytes.Length > 0)
                    File.WriteAllBytes(filePath, bytes);

                success = true;
            })).Wait();

            return success;
        }

        /// <summary>
        /// When only one size is given, the other keeps the aspect ratio: for example, width 721 on
        /// a 4000x3000 photo gives height 721*3000/4000 = 540 after integer division. Returns the
        /// original bytes when decoding fails or the bitmap is no wider than the target, and null
        /// when neither size is given. Otherwise it returns a quality-90 JPEG rotated to the source
        /// file's EXIF orientation.
        /// </summary>
        static byte[] ResizeExistingPhoto(string filePath, int? width = null, int? height = null)
        {
            var bytes = ContentHelper.GetBytes(ContentHelper.GetFileUri(filePath));

            var sizingOptions = new BitmapFactory.Options();
            // Decoding with default options loads the full bitmap and fills OutWidth and
            // OutHeight, which the aspect-ratio math below reads.
            var scaledBitMap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length, sizingOptions);
            if (scaledBitMap == null) // stream is probably PDF
                return bytes;

            if (width == null && height == null)
                return null;

            Bitmap target = null;

            if (width == null)
                width = (int)((height * sizingOptions.OutWidth) / sizingOptions.OutHeight);
            else if (height == null)
                height = (int)((width * sizingOptions.OutHeight) / sizingOptions.OutWidth);

            // Only width is compared, so an image narrower than the target comes back as-is
            // however tall it is.
            if (scaledBitMap.Width <= width)
            {
                scaledBitMap.Dispose();
                return bytes;
            }

            target = Bitmap.CreateScaledBitmap(scaledBitMap, (int)width, (int)height, false);

            // set new photo's orientation to match original
            target = FixPhotoOrientation(target, filePath);

            using (var stream = new MemoryStream())
            {
                target.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);

                // clear up memory
                sizingOptions.Dispose();
                scaledBitMap.Dispose();
                target.Dispose();

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the orientation tag from the file on disk, not from the bitmap, defaulting to 1
        /// when absent. Values 6, 3 and 8 map to 90, 180 and 270 degrees; any other value leaves
        /// the bitmap unrotated.
        /// </summary>
        static Bitmap FixPhotoOrientation(Bitmap bitmap, string imagePath)
        {
            var degrees = 0;
            var ei = new ExifInterface(imagePath);
            var orientation = ei.GetAttributeInt(ExifInterface.TagOrientation, 1);
            switch (orientation)
            {
                case 6:
                    degrees = 90;
                    break;

                case 3:
                    degrees = 180;
                    break;

                case 8:
                    degrees = 270;
                    break;
            }

            if (degrees != 0)
            {
                var matrix = new Matrix();
                matrix.PostRotate(degrees);
                // CreateBitmap returns a new bitmap, so the input is disposed and replaced; for 90
                // and 270 degrees its width and height swap.
                var rotated = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                bitmap.Dispose();
                bitmap = rotated;
                matrix.Dispose();
            }

            // clear up memory
            ei.Dispose();

            return bitmap;
        }
        /// <summary>
        /// True when at least one activity resolves the image-capture intent with the default
        /// category; this drives hiding the camera button.
        /// </summary>
        public static bool CameraIsSupported()
        {
            var intent = new Intent(MediaStore.ActionImageCapture);
            var captureActivities = ApplicationContext.Activity.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);

            return captureActivities != null && captureActivities.Count > 0;
        }

        /// <summary>
        /// get a new temp file to store our photo in
        /// </summary>
        /// <returns>file object</returns>
        public static Java.IO.File GenerateTempPhotoFile()
        {
            // The GUID keeps names distinct across calls; Java's createTempFile also adds its own
            // random part between prefix and suffix and creates the empty file.
            var tempFileName = String.Format("photo-file-{0}", Guid.NewGuid());
            return ContentHelper.CreateTempFile(tempFileName, ".jpg", DirectoryCatalog.Current.ImageTempDirectory);
        }
    }
}
