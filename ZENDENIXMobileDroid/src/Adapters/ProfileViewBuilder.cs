/*
 * Inflates the profile view, fills it from AuthContext.Profile, and starts a camera or gallery
 * pick for the photo or the logo. The temporary file made when a pick starts is kept, so the later
 * result routed through HandleActivityResult can resize it and show it in the matching image view.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Shared;
using ZENDENIXMobileAndroid;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// "Profile": name and contact details, with the profile photo and logo taken by camera or
    /// picked from the gallery.
    /// </summary>
    public class ProfileViewBuilder
    {
        private View view;
        /// <summary>
        /// The view whose buttons already have handlers. Populating that same view again adds no
        /// second handler per click.
        /// </summary>
        private View wiredView;
        private Java.IO.File photoFile;

        public View Create()
        {
            view = ApplicationContext.Activity.LayoutInflater.Inflate(Resource.Layout.settings_profile, null);
            return view;
        }

        public void Populate(View view, bool addClickEvents = false)
        {
            this.view = view;
            var profile = AuthContext.Profile;
            // With a null profile the name trims to empty, and the email and phone are set to
            // null.
            view.FindViewById<TextView>(Resource.Id.profileName).Text = $"{profile?.FirstName} {profile?.LastName}".Trim();
            view.FindViewById<TextView>(Resource.Id.profileEmail).Text = profile?.PrimaryEmailAddress;
            view.FindViewById<TextView>(Resource.Id.profilePhone).Text = profile?.PhoneNumber;

            if (addClickEvents && wiredView != view)
            {
                wiredView = view;
                view.FindViewById<Button>(Resource.Id.profileAddPhoto).Click += (sender, e) => AddPhoto();
                view.FindViewById<Button>(Resource.Id.profileAddLogo).Click += (sender, e) => AddLogo();
            }
        }

        public void AddPhoto()
        {
            ChoosePicture(PermissionHelper.REQUEST_PROFILE_PHOTO_PERMISSION, "Profile Photo", AddPhotoHelper.REQUEST_CODE_PROFILE_PHOTO);
        }

        public void AddLogo()
        {
            ChoosePicture(PermissionHelper.REQUEST_PROFILE_LOGO_PERMISSION, "Company Logo", AddPhotoHelper.REQUEST_CODE_PROFILE_LOGO);
        }

        private void ChoosePicture(int permissionRequestCode, string title, int requestCode)
        {
            // Without the permission yet, ActivityBase calls AddPhoto / AddLogo again once it is granted.
            if (!ApplicationContext.Activity.CheckPermissions(Android.Manifest.Permission.Camera, permissionRequestCode, Resource.String.settings_permissions_camera, true))
            {
                return;
            }

            // Replaces any earlier file, so only the latest pick's file is used when a result
            // arrives.
            photoFile = AddPhotoHelper.GenerateTempPhotoFile();
            AddPhotoHelper.ShowPhotoOrAlbumToast(title, requestCode, photoFile);
        }

        /// <summary>
        /// The camera or gallery answer to AddPhoto (100) / AddLogo (101), forwarded by the settings
        /// screen. Returns false for other request codes.
        /// </summary>
        public bool HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != AddPhotoHelper.REQUEST_CODE_PROFILE_PHOTO && requestCode != AddPhotoHelper.REQUEST_CODE_PROFILE_LOGO)
            {
                return false;
            }

            var result = AddPhotoHelper.ProcessCameraOrGalleryPhotoResult(resultCode, data, photoFile);
            if (result.HasPhoto)
            {
                // With no returned URI, the picture is taken to be in photoFile, which is resized
                // in place before it is shown.
                if (data?.Data == null)
                {
                    AddPhotoHelper.ResizeAndOverwriteExistingPhoto(photoFile.AbsolutePath);
                }
                var imageId = requestCode == AddPhotoHelper.REQUEST_CODE_PROFILE_PHOTO ? Resource.Id.profilePhoto : Resource.Id.profileLogo;
                // With no view yet, view is null and the image is simply not shown.
                view?.FindViewById<ImageView>(imageId).SetImageURI(result.Uri);
            }
            // Returns true whenever the request code is one of these two, even when no photo came
            // back.
            return true;
        }
    }
}
