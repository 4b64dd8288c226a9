/*
 * Builds and shows a dialog from a NotificationArgs on the UI thread, inflating the feature dialog
 * layout and hiding or filling its parts from the arguments; buttons, event handlers and the
 * showing itself come from the base builder.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Activities;

namespace ZENDENIX.Mobile.Droid
{
	/// <summary>
	/// The general NotificationArgs dialog, built on the feature_dialog layout without its header
	/// bar, so it can be shown from activities without an action bar.
	/// </summary>
	public class CustomDialogBuilder : CustomDialogBuilderBase
	{
		public CustomDialogBuilder(Activity context) : base(context)
		{ }

		public void Show(NotificationArgs args)
		{
			// Without a context the current activity is used and kept for later calls; with
			// neither, nothing is shown.
			if (context == null)
				context = ApplicationContext.Activity;
			if (context == null)
				return;

			context.RunOnUi(() =>
			{
				var dialog = new DialogBase(context, new DialogLifetimeListener());
				dialog.RequestWindowFeature(1);
				// A transparent window background lets only the layout's own background show.
				dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
				// The listener gets the dialog so its handlers can act on it, even when the caller
				// supplied no listener.
				if (args.CustomDialogListener == null)
					args.CustomDialogListener = new CustomDialogListener();
				args.CustomDialogListener.Dialog = dialog;

				var view = context.LayoutInflater.Inflate(Resource.Layout.feature_dialog, null);
				view.FindViewById<View>(Resource.Id.featureDialog_closeButton).Visibility = ViewStates.Gone;
				if (args.BackgroundResourceId > 0)
					view.FindViewById<View>(Resource.Id.dialogFrameLayout).SetBackgroundResource(args.BackgroundResourceId);
				if (args.ImageResourceId > 0)
				{
					var iconView = view.FindViewById<CachedImageView>(Resource.Id.featureDialog_headerIcon);
					iconView.SetImageResource(args.ImageResourceId);
					iconView.Visibility = ViewStates.Visible;
				}

				var titleView = view.FindViewById<TextView>(Resource.Id.featureDialog_headerText);
				// A resource id above zero wins over the plain title, and an empty result hides
				// the header text.
				if (args.TitleResourceId > 0)
					titleView.SetText(args.TitleResourceId);
				else
					titleView.Text = args.Title;
				titleView.Visibility = string.IsNullOrEmpty(titleView.Text) ? ViewStates.Gone : ViewStates.Visible;

				var messageView = view.FindViewById<TextView>(Resource.Id.featureDialog_message);
				if (args.MessageContentView != null)
				{
					var messageFrame = view.FindViewById<FrameLayout>(Resource.Id.featureDialog_messageFrame);
					// The custom view takes the message view's index, so sibling order in the
					// frame is kept.
					var messageIndex = messageFrame.IndexOfChild(messageView);
					messageFrame.RemoveView(messageView);
					messageFrame.AddView(args.MessageContentView, messageIndex,
						new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
				}
				else
				{
					if (args.MessageResourceId > 0)
						messageView.SetText(args.MessageResourceId);
					else
						messageView.Text = args.Message;
					messageView.Visibility = string.IsNullOrEmpty(messageView.Text) ? ViewStates.Gone : ViewStates.Visible;
				}

				// The checkbox is shown only when a don't-show-again action exists.
				if (args.DontShowAgainAction == null)
					view.FindViewById<View>(Resource.Id.featureDialog_checkBox).Visibility = ViewStates.Gone;

				ConfigureDefaultPositiveButton(args, view);
				ConfigureDefaultNegativeButton(args, dialog, view);

				dialog.SetContentView(view);
				// Touching outside cancels the dialog only when the arguments allow it.
				dialog.SetCanceledOnTouchOutside(args.CancelOnTouchOutside);
				if (args.ShowKeyboard)
					dialog.Window.SetSoftInputMode(SoftInput.StateVisible);

				AttachEventHandlers(dialog);
				ShowDialog(dialog);
			});
		}
	}
}
