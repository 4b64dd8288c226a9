using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Views.InputMethods;

namespace ZENDENIX.Mobile.Droid
{
	public static class ActivityExtensions
	{
		public static CustomDialogBuilder CustomDialogBuilder(this Activity activity)
		{
			return new CustomDialogBuilder(activity);
		}

		public static NotificationDialogBuilder NotificationDialogBuilder(this Activity activity)
		{
			return new NotificationDialogBuilder(activity);
		}

		public static void RunOnUi(this Activity activity, Action action)
		{
			activity.RunOnUiThread(action);
		}

		/// <summary>
		/// Shows a loading dialog until the task ends, then the error message if it faulted. With a
		/// token source the dialog can be cancelled, which cancels the token; a cancelled wait
		/// shows no error.
		/// </summary>
		public static void WaitForTask(this Activity activity, Task task, string loadingMessage, string errorMessage, Action successAction = null, CancellationTokenSource cancellationTokenSource = null, Action cancelAction = null)
		{
			Dialog dialog = null;
			activity.RunOnUi(() => dialog = new LoadingDialogBuilder(activity).Show(loadingMessage, cancellationTokenSource, cancelAction));

			task.ContinueWith(t => activity.RunOnUi(() =>
			{
				dialog?.Dismiss();
				if (t.IsFaulted && cancellationTokenSource?.IsCancellationRequested != true)
					activity.NotificationDialogBuilder().Error(errorMessage);
				else if (t.Status == TaskStatus.RanToCompletion)
					successAction?.Invoke();
			}), TaskScheduler.Default);
		}

		public static void HideKeyboard(this Activity activity)
		{
			var view = activity.CurrentFocus;
			if (view == null)
				return;

			var inputMethodManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
			inputMethodManager?.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
		}

		public static bool TryLaunchIntent(this Activity activity, Intent intent)
		{
			try
			{
				activity.StartActivity(intent);
				return true;
			}
			catch (ActivityNotFoundException)
			{
				return false;
			}
		}

		public static bool TryLaunchIntentForResult(this Activity activity, Intent intent, int requestCode)
		{
			try
			{
				activity.StartActivityForResult(intent, requestCode);
				return true;
			}
			catch (ActivityNotFoundException)
			{
				return false;
			}
		}

		public static bool TryLaunchIntentForResult(this Fragment fragment, Intent intent, int requestCode)
		{
			try
			{
				fragment.StartActivityForResult(intent, requestCode);
				return true;
			}
			catch (ActivityNotFoundException)
			{
				return false;
			}
		}

		/// <summary>
		/// True when the permission is already granted. Otherwise it is requested, with the
		/// rationale shown first when asked for, and the answer arrives in
		/// OnRequestPermissionsResult with the request code.
		/// </summary>
		public static bool CheckPermissions(this Activity activity, string permission, int requestCode, int rationaleResourceId, bool showRationale)
		{
			if (activity.CheckSelfPermission(permission) == Permission.Granted)
				return true;

			if (showRationale && activity.ShouldShowRequestPermissionRationale(permission))
				activity.NotificationDialogBuilder().Warning(rationaleResourceId);

			activity.RequestPermissions(new[] { permission }, requestCode);
			return false;
		}
	}
}
