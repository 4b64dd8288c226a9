/*
 * Drives fragment navigation for the current activity from ApplicationContext. The Redirect
 * overloads create a fragment by reflection, attach the NavigationContext data as its arguments
 * and pass it to ReplaceContent, which runs one transaction on the activity's FragmentManager;
 * RedirectPartial does the same inside the current composite fragment's child manager. The Back
 * methods pop that back stack, and CurrentFragment, InFragment and ToString inspect it. Static
 * state is shared by all calls: the tag last recorded by SetFragmentTag, a text snapshot of the
 * history, and the home fragment type name chosen once for tablet or phone.
 */
using System;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Activities;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared;
using Exception = System.Exception;
using FragmentTransaction = Android.App.FragmentTransaction;
using FragmentTransitionStyle = ZENDENIX.Mobile.Shared.CommonEnums.FragmentTransitionStyle;
using AmbientPage = ZENDENIX.Mobile.Shared.AmbientEnums.AmbientPage;

namespace ZENDENIX.Mobile.Droid
{
	public static class NavigationHelper
	{
		/// <summary>
		/// Fallback tag for CurrentFragment when the container's first child view carries no tag;
		/// written by SetFragmentTag.
		/// </summary>
		public static string CurrentFragmentTag;
		/// <summary>
		/// Last ToString snapshot, refreshed and logged each time SetFragmentTag runs.
		/// </summary>
		public static string History;

		private static string AmbientTypeName;

		/// <summary>
		/// Runs once per process, so the home fragment type is fixed by the screen size known at
		/// first use; BackHome pops to the back stack entry with this name.
		/// </summary>
		static NavigationHelper()
		{
			if (ScreenHelper.IsTablet)
			{
				AmbientTypeName = typeof (TabletAmbientCompositeFragment).FullName;
			}
			else
			{
				AmbientTypeName = typeof (AmbientFragment).FullName;
			}
		}

		public static void Redirect<TFragment>() where TFragment : FragmentBase
		{
			Redirect<TFragment>(NavigationContext.Default());
		}

		/// <summary>
		/// Without a container id the fragment goes into the main fragment_container.
		/// </summary>
		public static void Redirect<TFragment>(bool addToBackStack) where TFragment : FragmentBase
		{
			Redirect<TFragment>(NavigationContext.Default(addToBackStack, Resource.Id.fragment_container));
		}

		/// <summary>
		/// Choosing a container implies adding the transaction to the back stack.
		/// </summary>
		public static void Redirect<TFragment>(int containerId) where TFragment : FragmentBase
		{
			Redirect<TFragment>(NavigationContext.Default(true, containerId));
		}

		public static void Redirect<TFragment>(bool addToBackStack, int containerId) where TFragment : FragmentBase
		{
			Redirect<TFragment>(NavigationContext.Default(addToBackStack, containerId));
		}

		public static void Redirect<TFragment>(NavigationContext navigationContext)
				where TFragment : FragmentBase
		{
			var activity = ApplicationContext.Activity;
			activity.HideKeyboard();

			var type = typeof(TFragment);
			// Activator needs a public parameterless constructor on TFragment; without one this
			// throws before any transaction starts.
			var fragment = Activator.CreateInstance(type) as FragmentBase;
			fragment.Arguments = navigationContext.Data;

			ReplaceContent(fragment, navigationContext);
		}

		public static void Redirect<TFragment>(ActivityBase activity, NavigationContext navigationContext)
				where TFragment : FragmentBase
		{
			activity.HideKeyboard();

			var type = typeof(TFragment);
			var fragment = Activator.CreateInstance(type) as FragmentBase;
			fragment.Arguments = navigationContext.Data;

			ReplaceContent(activity, fragment, navigationContext);
		}

		public static void Redirect<TFragment, TBundle>(CompositionContext compositionContext, NavigationContext navigationContext)
				where TFragment : CompositeFragment<TBundle>
				where TBundle : FragmentBundle
		{
			var type = typeof(TFragment);
			CompositeFragment<TBundle> fragment = null;
			// The composite is built through a constructor taking the CompositionContext, so
			// TFragment must declare one.
			fragment = Activator.CreateInstance(type, compositionContext) as CompositeFragment<TBundle>;
			fragment.Arguments = navigationContext.Data;

			ReplaceContent(fragment, navigationContext);
		}

		public static void RedirectPartial<TFragment, TBundle>(int containerId)
				where TFragment : FragmentBase
				where TBundle : FragmentBundle
		{
			RedirectPartial<TFragment,TBundle>(NavigationContext.Default(true, containerId));
		}

		public static void RedirectPartial<TFragment, TBundle>(NavigationContext navigationContext)
				where TFragment : FragmentBase
				where TBundle : FragmentBundle
		{
			var type = typeof(TFragment);
			var fragment = Activator.CreateInstance(type) as FragmentBase;
			fragment.Arguments = navigationContext.Data;

			// The fragment goes into the child manager of the current composite, not into the
			// activity's manager.
			ReplacePartialContent<TBundle>(fragment, navigationContext);
		}

		private static void ReplaceContent(FragmentBase fragment, NavigationContext navigationContext)
		{
			var activity = ApplicationContext.Activity;
			ReplaceContent(activity, fragment, navigationContext);
		}

		/// <summary>
		/// Does nothing when there is no activity or no FrameLayout with the requested container
		/// id, so an id that is not in the layout silently drops the navigation.
		/// </summary>
		private static void ReplaceContent(Android.App.Activity activity, FragmentBase fragment, NavigationContext navigationContext)
		{
			try {
				if (activity == null) {
					return;
				}

				var container = activity.FindViewById<FrameLayout>(navigationContext.ContainerResourceId);
				if (container == null) {
					return;
				}

				// CommitAllowingStateLoss lets the transaction run even after the activity has
				// saved its state, and then it can be lost if that state is restored. An
				// IllegalStateException from any step abandons the navigation without notice.
				var transaction = activity.FragmentManager.BeginTransaction();

				// Remove the previous fragment from the back stack
				if (navigationContext.RemovePreviousBackStack && activity.FragmentManager.BackStackEntryCount > 1) {
					// The pop is queued before this transaction commits, so the new fragment takes
					// the place of the newest entry instead of stacking on it; with one entry or
					// none, nothing is popped.
					activity.FragmentManager.PopBackStack();
				}

				ApplyTransactionStyle(transaction, navigationContext.TransitionStyle);

				// Replace
				if (navigationContext.AddInsteadOfReplace) {
					// Add keeps the fragments already in the container underneath the new one,
					// while Replace removes them.
					transaction.Add(navigationContext.ContainerResourceId, fragment, fragment.Name);
				} else {
					transaction.Replace(navigationContext.ContainerResourceId, fragment, fragment.Name);
				}

				// Add the transaction to the back stack
				if (navigationContext.AddToBackStack) {
					// Entries are named by fragment.Name, which is what Contains, Back(string) and
					// BackHome match against.
					transaction.AddToBackStack(fragment.Name);
				}

				// Commit
				transaction.CommitAllowingStateLoss();
			}
			catch (Java.Lang.IllegalStateException) {

			}
		}

		private static void ReplacePartialContent<TBundle>(FragmentBase fragment, NavigationContext navigationContext) where TBundle : FragmentBundle
		{

			// Get the current composite
			try {
				// The cast succeeds only when the current fragment is a CompositeFragment of
				// exactly TBundle, because the generic class does not vary with its argument; in
				// any other case nothing happens.
				var composite = CurrentFragment as CompositeFragment<TBundle>;
				if (composite == null) {
					return;
				}

				// The container is looked up inside the composite's own view, so the id must
				// belong to the composite's layout.
				var container = composite.View.FindViewById<FrameLayout>(navigationContext.ContainerResourceId);
				if (container == null) {
					return;
				}

				var transaction = composite.ChildFragmentManager.BeginTransaction();

				if (navigationContext.RemovePreviousBackStack && composite.ChildFragmentManager.BackStackEntryCount > 1) {
					composite.ChildFragmentManager.PopBackStack();
				}

				ApplyTransactionStyle(transaction, navigationContext.TransitionStyle);

				// Includes the ID for replacement
				transaction.Replace(navigationContext.ContainerResourceId, fragment, fragment.Name);

				// Add the transaction to the back stack
				if (navigationContext.AddToBackStack) {
					transaction.AddToBackStack(fragment.Name);
				}

				// Commit
				transaction.CommitAllowingStateLoss();
			}
			catch (Java.Lang.IllegalStateException) {

			}
		}

		private static void ApplyTransactionStyle(FragmentTransaction transaction, FragmentTransitionStyle style)
		{
			// SetCustomAnimations takes enter, exit, pop-enter and pop-exit animation resources in
			// that order; the pop pair plays when the entry is later popped. Styles without a case
			// fall back to the platform fade.
			switch (style) {
				case FragmentTransitionStyle.SelfModalSlideFromTop:
					transaction.SetCustomAnimations(2130772000, 2130772004, 2130772001, 2130772003);
					break;
				case FragmentTransitionStyle.SelfModalSlideFromBottom:
					transaction.SetCustomAnimations(2130772001, 2130772003, 2130772000, 2130772004);
					break;
				case FragmentTransitionStyle.BottomModalSlideAndFade:
					transaction.SetCustomAnimations(2130771994, 2130771995, 2130771992, 2130771993);
					break;
				default:
					transaction.SetTransition(Android.App.FragmentTransit.FragmentFade);
					break;
			}
		}

		public static void SetFragmentTag(FragmentBase fragment)
		{
			// Outside the fragment container this does nothing, which also guarantees that the
			// activity and container used below are non-null.
			if (!InFragment) {
				return;
			}

			CurrentFragmentTag = fragment.Tag;

			var activity = ApplicationContext.Activity;
			var container = activity.FindViewById<FrameLayout>(Resource.Id.fragment_container);
			// The first child view is tagged with the fragment name so CurrentFragment can find
			// the fragment by tag when FindFragmentById fails.
			var content = container.GetChildAt(0);
			if (content != null) {
				if (fragment.Name == null) {
					throw new ZENDENIX.Mobile.Shared.ForensicsException("NavigationHelper - SetFragmentTag - fragment.Name is null");
				}

				content.Tag = fragment.Name;
			}

			History = NavigationHelper.ToString();
			ServiceLocator.Get<ILoggingService>().Log(ZENDENIX.Mobile.Shared.CommonEnums.LogLevel.Debug, History);
		}

		public static void Back(bool disableOnBackPressed = false, bool disableActivityFinish = false)
		{
			var activity = ApplicationContext.Activity;
			NavigationHelper.Back(activity, disableOnBackPressed, disableActivityFinish);
		}

		public static void Back(Android.App.Activity activity, bool disableOnBackPressed = false, bool disableActivityFinish = false)
		{
			try {
				if (!InFragment) {
					return;
				}

				var manager = activity.FragmentManager;
				activity.HideKeyboard();

				// Unless disabled, the current fragment may consume the press. If it does not, the
				// stack is popped while more than one entry remains; with a count of 1 the
				// activity finishes instead, unless disableActivityFinish is set.
				if (disableOnBackPressed || !NavigationHelper.OnBackPressed()) {
					if (manager.BackStackEntryCount > 1) {
						manager.PopBackStack();
					} else {
						if (!disableActivityFinish) {
							activity.Finish();
						}
					}
				}
			} catch (Java.Lang.IllegalStateException) {

			}
		}

		public static void Back(string fragmentName, bool closeFragmentToo = false)
		{
			try {
				if (!InFragment) {
					return;
				}

				var activity = ApplicationContext.Activity;
				var manager = activity.FragmentManager;
				activity.HideKeyboard();

				// Pops every entry above the one named fragmentName; Inclusive pops that entry as
				// well.
				manager.PopBackStack(fragmentName, closeFragmentToo ? Android.App.PopBackStackFlags.Inclusive : 0);
			} catch (Java.Lang.IllegalStateException) {

			}
		}

		public static void BackHome(AmbientPage? visiblePage = null)
		{
			try {
				if (!InFragment) {
					return;
				}

				var activity = ApplicationContext.Activity;
				var manager = activity.FragmentManager;
				activity.HideKeyboard();

				// Flag 0 keeps the ambient entry itself, leaving it on top of the stack.
				manager.PopBackStack(NavigationHelper.AmbientTypeName, 0);

				// On phones the ambient screen is also reset to its default page, or to
				// visiblePage when one is given, through a message that is published without being
				// awaited.
				if (!ScreenHelper.IsTablet) {
					// Reset phone ambient screen
					var messenger = ServiceLocator.Get<ITinyMessengerHub>();
					messenger.PublishAsync(new AmbientResetDefaultPageMessage(activity) {
						VisiblePage = visiblePage
					});
				}
			} catch (Java.Lang.IllegalStateException) {

			}
		}

		public static bool OnBackPressed()
		{
			// False when there is no current fragment, so Back then falls through to popping the
			// stack.
			return NavigationHelper.CurrentFragment != null && NavigationHelper.CurrentFragment.OnBackPressed();
		}

		public static void Logout()
		{
			var activity = ApplicationContext.Activity;
			// Sign-out and the start of SecureActivity run on a thread-pool task. ClearTop removes
			// the activities above an existing SecureActivity instance, and the new intent carries
			// the logout flag as an extra.
			activity.WaitForTask(
				TaskActionsDroid.LogExceptions(
					System.Threading.Tasks.Task.Run(() => {
						DataService.Auth.SignOut();

						// We purposely clear activity history so no back button will return to previous screen (where user is authenticated)
						var intent = new Android.Content.Intent(activity, typeof(SecureActivity));
						intent.AddFlags(Android.Content.ActivityFlags.ClearTop);
						intent.PutExtra("zendenix:logout", true);
						activity.StartActivity(intent);
					})
				),
				"Signing out...",
				"Error signing out",
				null,
				null,
				null
			);
			ServiceLocator.Get<IAnalyticsService>().Event(new AnalyticsEvent("Logged Out"), true);
		}

		public static bool InFragment
		{
			get
			{
				// True only when an activity, its fragment manager, the fragment_container and at
				// least one child view in it all exist; a Java RuntimeException during the lookup
				// counts as false.
				var activity = ApplicationContext.Activity;
				if (activity == null) {
					return false;
				}

				var manager = activity.FragmentManager;
				if (manager == null) {
					return false;
				}

				try {
					var container = activity.FindViewById<FrameLayout>(Resource.Id.fragment_container);

					return container != null && container.GetChildAt(0) != null;
				}
				catch (Java.Lang.RuntimeException) {
					return false;
				}
			}
		}

		public static FragmentBase CurrentFragment
		{
			get
			{
				if (!InFragment) {
					return null;
				}

				var activity = ApplicationContext.Activity;
				var manager = activity.FragmentManager;

				Android.App.Fragment fragment = null;

				// Try to get the current fragment via its container id
				fragment = manager.FindFragmentById(Resource.Id.fragment_container);
				// FindFragmentById yields the fragment most recently added to the container; the
				// tag lookup below handles the case where that is not a FragmentBase.
				if (fragment != null && fragment is FragmentBase) {
					return fragment as FragmentBase;
				}

				// Try to find the current fragment via its tag
				var container = activity.FindViewById<FrameLayout>(Resource.Id.fragment_container);
				if (container == null) {
					return null;
				}

				var child = container.GetChildAt(0);
				// The child view's tag, set by SetFragmentTag, wins over the remembered
				// CurrentFragmentTag.
				string tag = child.Tag != null
						   ? child.Tag.ToString()
						   : NavigationHelper.CurrentFragmentTag;
				fragment = manager.FindFragmentByTag(tag);

				return fragment as FragmentBase;
			}
		}

		public static FragmentBase FindFragment<TFragment>() where TFragment : FragmentBase
		{
			// Uses the type's full name as the tag, so it finds only fragments that were added
			// under that tag.
			var tag = typeof(TFragment).FullName;
			return NavigationHelper.FindFragment(tag);
		}

		public static FragmentBase FindFragment(string tag)
		{
			// Requires a current activity, since there is no null check here.
			var activity = ApplicationContext.Activity;
			return activity.FragmentManager.FindFragmentByTag(tag) as FragmentBase;
		}

		public static FragmentBase FindSubFragmentByTag<TFragment>() where TFragment : FragmentBase
		{
			var tag = typeof(TFragment).FullName;
			return NavigationHelper.FindSubFragmentByTag(tag);
		}

		public static FragmentBase FindSubFragmentByTag(string tag)
		{
			// Only composites typed with FragmentBundle itself pass this cast; a composite over a
			// derived bundle type gives null.
			var composite = CurrentFragment as CompositeFragment<FragmentBundle>;
			if (composite == null) {
				return null;
			}

			return composite.FindFragmentByTag(tag);
		}

		public static bool CompositeContains<T>() where T: FragmentBase
		{
			return FindSubFragmentByTag<T>() != null;
		}

		public static bool Contains(string fragmentName)
		{
			var activity = ApplicationContext.Activity;
			if (activity != null) {
				var manager = activity.FragmentManager;

				if (manager != null) {
					// Scans from newest to oldest and stops at the first entry whose name equals
					// fragmentName.
					for (int i = manager.BackStackEntryCount - 1; i >= 0; i--) {
						var entry = manager.GetBackStackEntryAt(i);
						if (entry.Name == fragmentName) {
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The new modifier hides object.ToString. The result reads like "Current Fragment: A,
		/// History (oldest --&gt; recent): B, A", with the fragments namespace prefix stripped from
		/// each name.
		/// </summary>
		public new static string ToString()
		{
			var result = "";

			if (InFragment) {
				var current = CurrentFragment;
				if (current != null && current.Handle.IsValid()) {
					result = "Current Fragment: " + current.Name.Replace("ZENDENIX.Mobile.Droid.Fragments.", "");
				} else {
					result = "No Current Fragment";
				}
			}

			var activity = ApplicationContext.Activity;
			if (activity != null && activity.FragmentManager != null) {
				var manager = activity.FragmentManager;

				if (manager.BackStackEntryCount > 0) {
					result = result + ", History (oldest --> recent): ";
				}

				for (int i = 0; i < manager.BackStackEntryCount; i++) {
					var entry = manager.GetBackStackEntryAt(i);
					// Entries whose Java handle is no longer valid are skipped.
					if (entry.Handle.IsValid()) {
						result = result + (i > 0 ? ", " : "") + entry.Name.Replace("ZENDENIX.Mobile.Droid.Fragments.", "");
					}
				}
			}

			return result;
		}
	}
}
