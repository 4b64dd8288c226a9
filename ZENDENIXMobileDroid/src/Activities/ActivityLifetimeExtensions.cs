/*
 * Forwards an activity's lifecycle steps to that activity's registered lifetime listeners. It
 * keeps ApplicationContext.Activity pointing at the activity most recently created or resumed.
 * Resume and pause call SessionHelper before the listeners run.
 */
using System;
using System.Linq;
using Android.OS;

namespace ZENDENIX.Mobile.Droid.Activities
{
	public static class ActivityLifetimeExtensions
	{
		public static void OnViewCreate(this ActivityBase activity, Bundle? savedInstanceState)
		{
			ApplicationContext.Activity = activity;
			Notify(activity, l => l.OnCreate(savedInstanceState));
		}

		public static void OnViewStart(this ActivityBase activity)
		{
			Notify(activity, l => l.OnStart());
		}

		public static void OnViewRestart(this ActivityBase activity)
		{
			Notify(activity, l => l.OnRestart());
		}

		public static void OnViewResume(this ActivityBase activity)
		{
			ApplicationContext.Activity = activity;
			SessionHelper.Resume();
			Notify(activity, l => l.OnResume());
		}

		public static void OnViewPause(this ActivityBase activity)
		{
			SessionHelper.Pause();
			Notify(activity, l => l.OnPause());
		}

		public static void OnViewStop(this ActivityBase activity)
		{
			Notify(activity, l => l.OnStop());
		}

		public static void OnViewDestroy(this ActivityBase activity)
		{
			Notify(activity, l => l.OnDestroy());
			// The check stops an older activity, destroyed after a newer one has set itself on
			// create or resume, from clearing the newer one.
			if (ApplicationContext.Activity == activity)
			{
				ApplicationContext.Activity = null;
			}
		}

		private static void Notify(ActivityBase activity, Action<IActivityLifetimeListener> call)
		{
			// Iterates over a ToList snapshot, so a listener that adds or removes listeners during
			// its call does not break the enumeration.
			foreach (var listener in activity.LifetimeListeners.ToList())
			{
				call(listener);
			}
		}
	}
}
