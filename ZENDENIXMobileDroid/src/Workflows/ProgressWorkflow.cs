using System;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Droid.Workflows
{
    /// <summary>
    /// Runs a data call off the UI thread behind the progress dialog and hands a non-null result
    /// to the UI thread. A null result means the call failed and the data layer already said so.
    /// </summary>
    public static class ProgressWorkflow
    {
        public static void Run<T>(Func<Task<T>> call, string progressMessage, string errorMessage, Action<T> done) where T : class
        {
            var activity = ApplicationContext.Activity;
            activity.WaitForTask(Task.Run(async () =>
            {
                var result = await call();
                if (result != null)
                    activity.RunOnUi(() => done(result));
            }).LogExceptions(), progressMessage, errorMessage);
        }
    }
}
