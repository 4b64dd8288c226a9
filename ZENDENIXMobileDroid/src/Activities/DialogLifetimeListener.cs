/*
 * A lifetime listener that acts only on destroy. At that point it dismisses its Dialog if one is
 * set and still showing; every other lifecycle call does nothing.
 */
using Android.App;
using Android.OS;

namespace ZENDENIX.Mobile.Droid.Activities
{
	public class DialogLifetimeListener : IActivityLifetimeListener
	{
		public Dialog Dialog { get; set; }

		public void OnCreate(Bundle savedInstanceState)
		{
		}

		public void OnStart()
		{
		}

		public void OnRestart()
		{
		}

		public void OnResume()
		{
		}

		public void OnPause()
		{
		}

		public void OnStop()
		{
		}

		public void OnDestroy()
		{
			if (this.Dialog != null && this.Dialog.IsShowing)
				this.Dialog.Dismiss();
		}
	}
}
