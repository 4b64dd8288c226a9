/*
 * Shows short custom toast notifications in three looks. Ok uses the alt background with a given
 * icon or the done icon. Warning uses the warning background and icon, and Error the warning
 * background with the error icon. Each overload picks a background and icon, then calls Notify,
 * which resolves a resource message to text and builds and shows a CustomNotification on the UI
 * thread.
 */
using Android.App;
using ZENDENIX.Mobile.Shared;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Activities;

namespace ZENDENIX.Mobile.Droid
{
    public class NotificationDialogBuilder : DialogBuilderBase
    {
		public NotificationDialogBuilder(Activity context) : base(context) 
        {}

		public void Ok(int imageResourceId, int messageResourceId, ToastLength length = ToastLength.Short)
		{
		    var backgroundResourceId = Resource.Drawable.loading_backround_alt;
			Notify(backgroundResourceId, imageResourceId, messageResourceId, length);
		}

		public void Ok(int imageResourceId, string message, ToastLength length = ToastLength.Short)
		{
            var backgroundResourceId = Resource.Drawable.loading_backround_alt;
			Notify(backgroundResourceId, imageResourceId, message, null, length);
		}

		public void Ok(int imageResourceId, string message, string helpMessage, ToastLength length = ToastLength.Short)
		{
            var backgroundResourceId = Resource.Drawable.loading_backround_alt;
			// helpMessage is passed to CustomNotification as a second text; the other overloads
			// pass null.
			Notify(backgroundResourceId, imageResourceId, message, helpMessage, length);
		}

        public void Ok(string message, ToastLength length = ToastLength.Short)
        {
            var backgroundResourceId = Resource.Drawable.loading_backround_alt;
            // Only the string-only Ok picks the done icon; the other Ok overloads take the
            // caller's icon.
            int iconImageId = Resource.Drawable.notification_done;
            Notify(backgroundResourceId, iconImageId, message, null, length);
        }

        public void Warning(int messageResourceId, ToastLength length = ToastLength.Short)
		{
			var backgroundResourceId = Resource.Drawable.loading_backround_warning;
			var iconImageId = Resource.Drawable.notification_warning_icon;
			Notify(backgroundResourceId, iconImageId, messageResourceId, length);
		}

		public void Warning(string message, ToastLength length = ToastLength.Short)
		{
			var backgroundResourceId = Resource.Drawable.loading_backround_warning;
			int iconImageId = Resource.Drawable.notification_warning_icon;
			Notify(backgroundResourceId, iconImageId, message, null, length);
		}

		public void Error(string message, ToastLength length = ToastLength.Short)
		{
			// Errors share the warning background; only the icon differs.
			var backgroundResourceId = Resource.Drawable.loading_backround_warning;
			int iconImageId = Resource.Drawable.notification_error_icon;
			Notify(backgroundResourceId, iconImageId, message, null, length);
		}

        public void Error(int messageResourceId, ToastLength length = ToastLength.Short)
        {
            var backgroundResourceId = Resource.Drawable.loading_backround_warning;
            var iconImageId = Resource.Drawable.notification_error_icon;
            Notify(backgroundResourceId, iconImageId, messageResourceId, length);
        }


        public void ValidationFailure(string message, ToastLength length = ToastLength.Short)
		{
			// Validation failures look exactly like string warnings.
			Warning(message, length);
		}

        //Base methods

        public void Notify(int backgroundResourceId, int imageResourceId, int messageResourceId, ToastLength length = ToastLength.Short)
        {
            // The text comes from this builder's context resources, so a context is required; an
            // id that does not exist throws here.
            var message = context.Resources.GetText(messageResourceId);
            Notify(backgroundResourceId, imageResourceId, message, null, length);
        }

		public void Notify(int backgroundResourceId, int imageResourceId, string message, string helpMessage = null, ToastLength length = ToastLength.Short)
		{
			// Runs on the UI thread through RunOnUi, so it can be called from any thread; a new
			// notification is made for each call.
			context.RunOnUi(() =>
			{
				var toast = new CustomNotification(context, backgroundResourceId, imageResourceId, message, helpMessage);
				toast.Duration = length;
				toast.Show();
			});
		}
	}
}
