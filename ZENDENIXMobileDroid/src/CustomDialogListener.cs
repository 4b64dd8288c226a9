/*
 * Closes its linked dialog, hiding the current activity's soft keyboard first. Each step is
 * skipped when its target is null, and both methods are virtual so subclasses can extend them.
 */
using Android.App;
using Android.Content;
using Java.Lang;
using ZENDENIX.Mobile.Droid.Activities;

namespace ZENDENIX.Mobile.Droid
{
	public class CustomDialogListener : Object, ICustomDialogInterface
	{
		public Dialog Dialog { get; set; }

		public virtual void Cancel()
		{
		    var activity = ApplicationContext.Activity;

            activity?.HideKeyboard();

            Dialog?.Cancel();
		}

		public virtual void Dismiss()
		{
		    var activity = ApplicationContext.Activity;

            activity?.HideKeyboard();
            
			Dialog?.Dismiss();
		}
	}
}
