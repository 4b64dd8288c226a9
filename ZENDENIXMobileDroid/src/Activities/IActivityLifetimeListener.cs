/*
 * Lifecycle callbacks that ActivityLifetimeExtensions forwards from an activity to each of its
 * registered listeners.
 */
using Android.OS;

namespace ZENDENIX.Mobile.Droid.Activities
{
	public interface IActivityLifetimeListener
	{
		void OnCreate(Bundle? savedInstanceState);
		void OnStart();
		void OnRestart();
		void OnResume();
		void OnPause();
		void OnStop();
		void OnDestroy();
	}
}
