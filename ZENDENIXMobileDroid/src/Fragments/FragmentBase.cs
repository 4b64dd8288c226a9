/*
 * Base for the app's fragments: it inflates the layout named by layoutResourceId, runs
 * OnInitialize once the activity exists, resubscribes to messages on every resume and drops
 * subscriptions on pause, and, for top-level fragments only, sets the navigation tag and the
 * action bar. It also keeps an instance id across recreation, reports screen views, forwards
 * activity results and offers UI-thread helpers that skip work once the fragment is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Android.App;
using Android.OS;
using Android.Views;

using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public abstract class FragmentBase : Fragment
    {
        const string INSTANCE_ID_KEY = "zendenix:instance_id";

        protected View layoutView;
        protected int layoutResourceId;
        protected string analyticsView;
        /// <summary>
        /// Cancelled in OnDestroy, together with marking the fragment destroyed.
        /// </summary>
        protected CancellationTokenSource cts = new CancellationTokenSource();

        protected FragmentBase()
        {
            // A fresh id per instance; OnCreate swaps it for the saved one, so the id survives
            // recreation.
            InstanceId = Guid.NewGuid();
            LifetimeListeners = new List<IFragmentLifetimeListener>();
            Subscriptions = new SubscriptionList();
            GpsHelper = new GpsHelper();
        }

        protected internal List<IFragmentLifetimeListener> LifetimeListeners { get; }

        protected SubscriptionList Subscriptions { get; }

        public Guid InstanceId { get; private set; }

        public bool IsDestroyed { get; private set; }

        public string Name => GetType().FullName;

        public ApplicationContextAccessor ApplicationContext => ApplicationContextAccessor.Instance;

        public GpsHelper GpsHelper { get; }

        /// <summary>
        /// Follows PropertyMode, which subclasses may override, so the action bar colour tracks the
        /// overriding mode.
        /// </summary>
        public ApplicationTheme Theme => ApplicationTheme.Get(PropertyMode);

        public virtual PropertyMode PropertyMode => AuthContext.PropertyMode;

        protected IAnalyticsService Analytics => ServiceLocator.Get<IAnalyticsService>();

        protected ITinyMessengerHub MessageHub => ServiceLocator.Get<ITinyMessengerHub>();

        // Results of requests started from this fragment (e.g. VoiceRecordingBuilder's speech
        // recognition) are handed on to whoever listens.
        public event Action<int, Result, Android.Content.Intent> ActivityResult;

        public override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            ActivityResult?.Invoke(requestCode, resultCode, data);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var instanceId = savedInstanceState?.GetString(INSTANCE_ID_KEY);
            if (instanceId != null)
            {
                InstanceId = Guid.Parse(instanceId);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // layoutResourceId must be set before this, as in OnCreate; attachToRoot is false
            // because the fragment manager adds the view itself.
            layoutView = inflater.Inflate(layoutResourceId, container, false);
            return layoutView;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // OnInitialize runs here, after the view is created and the activity exists.
            OnInitialize(savedInstanceState);
        }

        /// <summary>
        /// Runs once the layout exists: composites first build their columns, data fragments then load.
        /// </summary>
        protected virtual void OnInitialize(Bundle savedInstanceState)
        {
            Initialize(savedInstanceState);
        }

        protected virtual void Initialize(Bundle savedInstanceState)
        {
        }

        public virtual void SubscribeToMessages()
        {
        }

        public virtual bool OnBackPressed()
        {
            return false;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Subscriptions are cleared in OnPause, so they are made again on each resume.
            SubscribeToMessages();

            // Embedded fragments leave the action bar and the navigation tag to their composite.
            if (ParentFragment == null)
            {
                NavigationHelper.SetFragmentTag(this);
                UpdateActionBar();
            }

            if (!string.IsNullOrEmpty(analyticsView))
            {
                // Screen views are reported on every resume, and only for fragments that set
                // analyticsView.
                Analytics.Screen(analyticsView, PropertyMode.ToString(), true);
            }
        }

        public override void OnPause()
        {
            Subscriptions.Clear();
            base.OnPause();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // Saved so OnCreate can restore the same instance id.
            outState.PutString(INSTANCE_ID_KEY, InstanceId.ToString());
            base.OnSaveInstanceState(outState);
        }

        public override void OnDestroy()
        {
            // Pending work is cancelled, and later UI callbacks are skipped because RunOnUi checks
            // IsDestroyed.
            cts.Cancel();
            IsDestroyed = true;
            base.OnDestroy();
        }

        void UpdateActionBar()
        {
            var actionBar = Activity?.ActionBar;
            if (actionBar == null)
            {
                return;
            }

            // The colour step comes last because it paints the custom view that
            // UpdateActionBarView has just set.
            actionBar.Show();
            UpdateActionBarView(actionBar);
            SetupDefaultActionBarEvents(actionBar);
            SetupCustomActionBarEvents(actionBar);
            UpdateActionBarColor();
        }

        protected virtual void UpdateActionBarView(ActionBar actionBar)
        {
            actionBar.SetCustomView(Resource.Layout.ActionbarStandard);
        }

        protected virtual void SetupDefaultActionBarEvents(ActionBar actionBar)
        {
        }

        protected virtual void SetupCustomActionBarEvents(ActionBar actionBar)
        {
        }

        protected virtual void UpdateActionBarColor()
        {
            // Each step is null-checked, so a missing activity, action bar or custom view does
            // nothing.
            Activity?.ActionBar?.CustomView?.SetBackgroundResource(Theme.ActionBarColorId);
        }

        protected void RunOnUi(Action action)
        {
            var activity = Activity;
            // Nothing is posted for a detached or destroyed fragment, and the flag is checked
            // again on the UI thread because the fragment can be destroyed before the posted
            // action runs.
            if (activity == null || IsDestroyed)
            {
                return;
            }

            activity.RunOnUiThread(() =>
            {
                if (!IsDestroyed)
                {
                    action();
                }
            });
        }

        protected Action RunOnUiAction(Action action)
        {
            // Wraps an action as a callback that, when invoked later, runs it through RunOnUi.
            return () => RunOnUi(action);
        }
    }
}
