/*
 * Base for fragments backed by a serializable bundle: the bundle is restored from saved state or
 * arguments, loaded once through a list of data tasks, displayed on the UI thread and saved again
 * with the instance state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.OS;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public abstract class DataFragmentBase<T> : FragmentBase where T : FragmentBundle
    {
        /// <summary>
        /// One key serves both the fragment arguments and the saved instance state.
        /// </summary>
        public const string DATA_KEY = "zendenix:fragment_data";

        protected T data;
        protected bool isLoading;
        /// <summary>
        /// Not saved with the instance state, so a newly created instance always loads again.
        /// </summary>
        bool loaded;

        public T Data => data;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A bundle set before this call stays when neither the saved state nor the arguments carry one.
            data = savedInstanceState?.GetObject<T>(DATA_KEY) ?? Arguments?.GetObject<T>(DATA_KEY) ?? data;
        }

        protected override void OnInitialize(Bundle savedInstanceState)
        {
            base.OnInitialize(savedInstanceState);

            // The data loads once; a view made again (back from the back stack) only displays it.
            TaskActionsDroid.LogExceptions(LoadDataAsync(loaded ? new List<DataTask>() : BuildDataTasks()));
            loaded = true;
        }

        async Task LoadDataAsync(List<DataTask> tasks)
        {
            isLoading = true;
            try
            {
                // Tasks run one after another; a failing task is reported and skipped, its Success
                // is not called, and later tasks still run.
                foreach (var task in tasks)
                {
                    try
                    {
                        await task.TaskFactory();
                        task.Success?.Invoke();
                    }
                    catch (Exception ex)
                    {
                        TaskActionsDroid.ProcessError(ex);
                    }
                }
            }
            finally
            {
                isLoading = false;
            }

            // Display runs even when every task failed, and not at all once the fragment is
            // destroyed.
            RunOnUi(Display);
        }

        protected virtual List<DataTask> BuildDataTasks()
        {
            return new List<DataTask>();
        }

        protected virtual void Display()
        {
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutObject(DATA_KEY, data);
            base.OnSaveInstanceState(outState);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            data = null;
        }
    }
}
