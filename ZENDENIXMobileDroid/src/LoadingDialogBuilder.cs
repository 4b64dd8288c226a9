/*
 * Shows a loading dialog with a message over a transparent window and returns it so the caller can
 * close it when the work ends. Every overload ends in the three-argument Show, which defaults the
 * text to "Loading..." and falls back to the current activity. TaskTokenCancelListener adapts a
 * plain action into the Android cancel-listener interface the dialog expects.
 */
using System.Threading;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Java.Lang;
using Java.Util;
using ZENDENIX.Mobile.Droid.Activities;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid
{
	// dialog.LifetimeListener will be added to activity.LifetimeListeners when dialog is shown,
	// and it will be removed when dialog is cancelled or dismissed
	public class LoadingDialogBuilder : DialogBuilderBase
	{
		public LoadingDialogBuilder(Activity context) : base(context)
		{ }

		public Dialog Show(string message = "")
		{
            return this.Show(
                string.IsNullOrEmpty(message) ? "Loading..." : message,
                null,
                null);
        }

		public Dialog Show(CancellationTokenSource cancellationTokenSource)
		{
			return this.Show("Loading...", cancellationTokenSource, null);
		}

		public Dialog Show(string message, CancellationTokenSource cancellationTokenSource, System.Action cancelAction = null)
		{
		    if(context == null)
		    { 
			    context = ApplicationContext.Activity;
                if(context == null)
                {
                    // With no activity at all null is returned, so callers must check before
                    // dismissing.
                    return null;
                }
            }

			var inflater = (Android.Views.LayoutInflater)context.GetSystemService(Android.Content.Context.LayoutInflaterService);
            var layout = inflater.Inflate(Resource.Layout.loading_dialog, null);
			var dialogRoot = layout.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.dialogRoot);
			dialogRoot.SetBackgroundResource(Resource.Drawable.loading_backround_alt);

			var messageView = layout.FindViewById<Android.Widget.TextView>(Resource.Id.dialogMessage);
			messageView.Text = message;

			var dialog = new DialogBase(context, new DialogLifetimeListener());
			dialog.RequestWindowFeature((int)Android.Views.WindowFeatures.NoTitle);
			dialog.SetContentView(layout);
			dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

			// Attached before ShowDialog so the lifetime listener registered there is removed on
			// dismiss or cancel.
			AttachEventHandlers(dialog);

			// Only a dialog given a token source can be cancelled with back or a touch outside.
			// The listener cancels the token source, then runs cancelAction.
			var isCancellable = cancellationTokenSource != null;
			dialog.SetCancelable(isCancellable);
			if (isCancellable)
				dialog.SetOnCancelListener(new TaskTokenCancelListener(() =>
				{
					cancellationTokenSource.Cancel();
					cancelAction?.Invoke();
				}));

			ShowDialog(dialog);

			// Returned even when ShowDialog skipped showing for a finishing activity.
			return dialog;
		}

	}

    /// <summary>
    /// Derives from Java.Lang.Object so Android can call it as a Java cancel listener; a null
    /// action makes OnCancel do nothing.
    /// </summary>
    class TaskTokenCancelListener : Object, IDialogInterfaceOnCancelListener
	{
		readonly System.Action cancelAction;

        public TaskTokenCancelListener(System.Action cancelAction = null)
		{
		    this.cancelAction = cancelAction;
		}

        public void OnCancel(IDialogInterface dialog)
		{
            if (this.cancelAction != null)
                this.cancelAction();
        }
	}
}
