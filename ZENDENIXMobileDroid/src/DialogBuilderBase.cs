/*
 * Holds the activity that dialogs are built for and ties each shown dialog's lifetime listener to
 * it. ShowDialog adds the listener, and the handlers from AttachEventHandlers remove it on dismiss
 * or cancel, so the handlers go on before the dialog is shown.
 */
using Android.App;
using ZENDENIX.Mobile.Droid.Activities;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid
{
	public class DialogBuilderBase
	{
		protected Activity context;

		public DialogBuilderBase(Activity context)
		{
			this.context = context;
		}

		protected void ShowDialog(DialogBase dialog)
		{
			if (dialog == null)
				return;

			// Java runtime errors while showing are swallowed, leaving the dialog unshown with no
			// failure passed to the caller.
			try
			{
				var activity = ActivityBase;
				// A finishing activity can no longer show windows, so the dialog is skipped then.
				if (context != null && !context.IsFinishing)
					dialog.Show();

				// The listener is registered only when the dialog was shown; the dismiss and
				// cancel handlers remove it again.
				if (activity != null && activity.Handle.IsValid() && !context.IsFinishing)
					activity.LifetimeListeners.Add(dialog.LifetimeListener);
			}
			catch (Java.Lang.RuntimeException)
			{
			}
		}

		protected void AttachEventHandlers(DialogBase dialog)
		{
			if (dialog == null)
				return;

			dialog.DismissEvent += (sender, e) =>
			{
				var activity = ActivityBase;
				if (activity != null)
					activity.LifetimeListeners.Remove(dialog.LifetimeListener);
			};

			dialog.CancelEvent += (sender, e) =>
			{
				var activity = ActivityBase;
				if (activity != null)
					activity.LifetimeListeners.Remove(dialog.LifetimeListener);
			};
		}

		/// <summary>
		/// Null when the context is a plain Activity, and then no lifetime listener is registered.
		/// </summary>
		protected ActivityBase ActivityBase => context as ActivityBase;
	}
}
