/*
 * Replaces the toast's default view with one inflated from the custom notification layout, filled
 * before being assigned.
 */
using Android.App;
using Android.Views;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid
{
	/// <summary>
	/// A toast with a background, an icon, the message and an optional help line.
	/// </summary>
	public class CustomNotification : Toast
	{
		public CustomNotification(Activity context, int backgroundResourceId, int imageResourceId, string message, string helpMessage) : base(context)
		{
			var view = context.LayoutInflater.Inflate(Resource.Layout.custom_notification, null);
			view.SetBackgroundResource(backgroundResourceId);
			view.FindViewById<ImageView>(Resource.Id.notificationIcon).SetImageResource(imageResourceId);
			view.FindViewById<TextView>(Resource.Id.notificationMessage).Text = message;
			// A null help message leaves the help line as the layout declares it; an empty string
			// still makes it visible.
			if (helpMessage != null)
			{
				var helpView = view.FindViewById<TextView>(Resource.Id.notificationHelp);
				helpView.Text = helpMessage;
				helpView.Visibility = ViewStates.Visible;
			}
			this.View = view;
		}
	}
}
