/*
 * Builds and shows a full-screen feature dialog from a NotificationArgs, optionally once per key
 * or only before an expiry time. Show resolves the activity, then on the UI thread CreateDialog
 * makes the dialog and links the args' listener to it. CreateDialog then fills the layout through
 * CreateDialogView, attaches the lifetime handlers and shows it. CreateDialogView makes each
 * header, image, message and footer part visible only when its args value is set, and leaves the
 * positive button to the base class.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text.Method;
using Android.Utilities;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Activities;

namespace ZENDENIX.Mobile.Droid
{
	public class FeatureDialogBuilder : CustomDialogBuilderBase
	{
		public FeatureDialogBuilder(Activity context) : base(context)
		{ }

		public void Show(DialogKey dialogKey, DateTime? expirationDate = null)
		{
			if (expirationDate != null && DateTime.UtcNow > expirationDate.Value)
				return;

			// FeatureNotificationArgumentsBuilder turns the key into arguments; expiry was already
			// checked, so null is passed on.
			Show(new FeatureNotificationArgumentsBuilder(dialogKey).Build(), null);
		}

		public void ShowOnce(DialogKey dialogKey, DateTime? expirationDate = null, NotificationArgs args = null)
		{
			if (DialogViewed(dialogKey))
				return;

			if (args != null)
				Show(args, expirationDate);
			else
				Show(dialogKey, expirationDate);
			
			// The key is recorded even if the expiry check suppressed the dialog, so an expired
			// one-time dialog is never shown later.
			AddDialogViewed(dialogKey);
		}

		public void Show(NotificationArgs args, DateTime? expirationDate = null)
		{
			// Compared with DateTime.UtcNow, and the comparison ignores the value's Kind, so a
			// local time is read as if it were UTC.
			if (expirationDate != null && DateTime.UtcNow > expirationDate.Value)
				return;

			if (context == null)
			{
			    // Falls back to the current activity when built without one; with no activity,
			    // nothing is shown.
			    context = ApplicationContext.Activity;
                if(context == null)
                {
                    return;
                }
			}

			DialogBase dialog = null;
			// The dialog and its views are created on the UI thread.
			context.RunOnUi(() =>
			{
				dialog = CreateDialog(args);
			});
		}

		private DialogBase CreateDialog(NotificationArgs args)
		{
			var dialog = new DialogBase(context, new DialogLifetimeListener());
			dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
			dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
			// Args without a listener get a default one, which the button and close handlers call.
			if (args.CustomDialogListener == null)
				args.CustomDialogListener = new CustomDialogListener();
			
			// Linking here lets the listener's Dismiss and Cancel close this dialog.
			args.CustomDialogListener.Dialog = dialog; 

			var feedbackView = CreateDialogView(args);
			dialog.SetContentView(feedbackView);
			dialog.Window.SetLayout(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent); //Controlling width and height.

			// Attached before ShowDialog so the lifetime listener it registers is removed when the
			// dialog closes.
			AttachEventHandlers(dialog);

			ShowDialog(dialog);

			return dialog;
		}

		private View CreateDialogView(NotificationArgs args)
		{
			var layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			var view = layoutInflater.Inflate(Resource.Layout.feature_dialog, null);

		    // Without an action bar the header keeps its own height.
		    var actionBarHeight = context.ActionBar?.Height ?? ViewGroup.LayoutParams.WrapContent;
			var header = view.FindViewById<RelativeLayout>(Resource.Id.featureDialog_header);
		    var layoutParams = header.LayoutParameters;
		    layoutParams.Height = actionBarHeight;
		    header.LayoutParameters = layoutParams;

			// NotificationArgs defaults MaxWidth to -1, which leaves the frame's width unset; any
			// value from 0 up is applied.
			if (args.MaxWidth > -1)
			{
				var frameLayout = view.FindViewById<CustomFrameLayout>(Resource.Id.dialogFrameLayout);
				frameLayout.MaxWidth = args.MaxWidth;
			}

			if (args.ImageResourceId > 0)
			{
				var iconView = view.FindViewById<CachedImageView>(Resource.Id.featureDialog_headerIcon);
				iconView.SetImageResource(args.ImageResourceId);
				iconView.Visibility = ViewStates.Visible;
			}

            bool hasHeader = false;
			// A title resource id wins over Title when both are set.
			if (args.TitleResourceId > 0 || !string.IsNullOrEmpty(args.Title))
			{
			    var titleView = view.FindViewById<TextView>(Resource.Id.featureDialog_headerText);
				if (args.TitleResourceId > 0)
					titleView.SetText(args.TitleResourceId);
				else
					titleView.Text = args.Title;

			    titleView.Visibility = ViewStates.Visible;

			    hasHeader = true;
			}

			if (args.MessageContentView != null)
			{
				var messageView = view.FindViewById<TextView>(Resource.Id.featureDialog_message);
				var messageFrame = view.FindViewById<FrameLayout>(Resource.Id.featureDialog_messageFrame);
				// The custom view takes the TextView's place at the same index in the frame.
				var messageIndex = messageFrame.IndexOfChild(messageView);
				var messageParent = messageView.Parent as ViewGroup;
				messageParent.RemoveView(messageView);
				messageFrame.AddView(args.MessageContentView, messageIndex,
					new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            }
			else if (args.MessageResourceId > 0 || !string.IsNullOrEmpty(args.Message))
			{
				var messageView = view.FindViewById<TextView>(Resource.Id.featureDialog_message);
				if (args.MessageResourceId > 0)
				{
					messageView.SetText(args.MessageResourceId);
				}
				else if (args.Message.IndexOf("<") > -1 && args.Message.IndexOf(">") > -1)
				{
					messageView.TextFormatted = args.Message.ToHtml();
					messageView.MovementMethod = LinkMovementMethod.Instance;
				}
				else
				{
					messageView.Text = args.Message;
				}
				messageView.Visibility = ViewStates.Visible;
			}
            else
            {
                // hasHeader stays true only with both a title and a message. A title with no
                // message leaves the background image hidden.
                hasHeader = false;
            }

            if(hasHeader)
            {
                var headerView = view.FindViewById<CachedImageView>(Resource.Id.featureDialog_background);
                headerView.Visibility = ViewStates.Visible;
            }

			ConfigureDefaultPositiveButton(args, view);

			var closeButton = view.FindViewById<ImageButton>(Resource.Id.featureDialog_closeButton);
			// The close button dismisses rather than cancels, so cancel-only handlers such as
			// NegativeAction do not run.
			closeButton.Click += (sender, e) => args.CustomDialogListener.Dismiss();

			if (args.FeatureImageResourceId > 0)
			{
				var featureImageView = view.FindViewById<CachedImageView>(Resource.Id.featureDialog_feature);
				featureImageView.Visibility = ViewStates.Visible;
				featureImageView.SetImageResource(args.FeatureImageResourceId);
			}

			if (!string.IsNullOrEmpty(args.FooterMessage))
			{
				var footerView = view.FindViewById<TextView>(Resource.Id.featureDialog_bottomText);
				footerView.Text = args.FooterMessage;
				footerView.Visibility = ViewStates.Visible;
			}

			return view;
		}
	}
}
