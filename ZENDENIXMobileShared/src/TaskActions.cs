/*
 * Builds a repeating background loop on the default scheduler and returns one task that completes
 * when the loop stops.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared
{
    public static class TaskActions
    {
        // Waits, then runs the action, until the token is cancelled; ends normally on cancel.
        public static Task Repeat(TaskFactory factory, TimeSpan interval, Action action, CancellationToken token)
        {
            // StartNew with an async lambda gives a Task<Task>. Unwrap makes the returned task
            // finish when the loop ends, not at its first await.
            return factory.StartNew(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        await Task.Delay(interval, token);
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }

                    // An exception thrown here ends the loop and faults the returned task.
                    action();
                }
            }, CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default).Unwrap();
        }
    }
}
