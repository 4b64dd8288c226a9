/*
 * Opens the app's dialog builders on the activity returned by TestHost.Start and checks them
 * through the device's dialog list, its dumped view text, taps and toasts. Feature dialogs are
 * keyed by DialogKey and carry a viewed flag and an expiry date, which together decide whether
 * they show. Custom dialogs take NotificationArgs callbacks for validation, the positive action
 * and the don't-show-again box. The loading dialog is tied to a CancellationTokenSource, so
 * pressing Back cancels the work it covers rather than reporting an error.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ZENDENIX.Mobile.Droid;
using AndroidDevice = Android.Host.Device;
using Id = ZENDENIX.Mobile.Droid.Resource.Id;

namespace ZENDENIX.Tests
{
    // Feature, custom and loading dialogs and notifications, shown from the running app.
    public class DialogsTests
    {
        /// <summary>
        /// Toasts arrive asynchronously, so this polls for up to 3000 instead of checking once.
        /// </summary>
        static bool Toasted(string text) => TestHost.WaitFor(() => AndroidDevice.Toasts.Any(t => t.Contains(text)), 3000);

        [Fact]
        public void FeatureDialogAndNotificationsShowOnTheDevice()
        {
            var activity = TestHost.Start();
            var ran = false;
            // The message carries HTML tags and the title appears in the dumped view text. The
            // positive action is a closure, so tapping the button sets ran.
            new FeatureDialogBuilder(activity).Show(new NotificationArgs { Title = "New", Message = "Try <b>it</b>", PositiveAction = () => ran = true });
            Assert.Single(AndroidDevice.Dialogs);
            Assert.Contains("New", AndroidDevice.Dump());

            AndroidDevice.Tap(Id.featureDialog_positiveButton);
            Assert.True(ran);
            Assert.Empty(AndroidDevice.Dialogs);

            // Warning and Ok notifications appear as toasts, not as entries in the dialog list.
            activity.NotificationDialogBuilder().Warning("Careful");
            activity.NotificationDialogBuilder().Ok("Saved");
            Assert.True(Toasted("Careful") && Toasted("Saved"));
        }

        [Fact]
        public void FeatureDialogShowsOnceAndNotAfterItsExpiry()
        {
            var activity = TestHost.Start();
            var builder = new FeatureDialogBuilder(activity);
            // The expiry is a minute in the past, so Show displays nothing. It also leaves the key
            // unviewed, as the last assertion confirms.
            builder.Show(DialogKey.MapActionsDistance, DateTime.UtcNow.AddMinutes(-1));
            Assert.Empty(AndroidDevice.Dialogs);

            // Tomorrow's expiry lets ShowOnce display the dialog, and closing it marks the key
            // viewed. The second ShowOnce, called with no expiry, then shows nothing.
            builder.ShowOnce(DialogKey.MapActionsTravelTime, DateTime.UtcNow.AddDays(1));
            Assert.Single(AndroidDevice.Dialogs);
            AndroidDevice.Tap(Id.featureDialog_closeButton);
            builder.ShowOnce(DialogKey.MapActionsTravelTime);
            Assert.Empty(AndroidDevice.Dialogs);
            // The viewed flag set through FeatureDialogBuilder can be read from
            // CustomDialogBuilder, so the two share it.
            Assert.True(activity.CustomDialogBuilder().DialogViewed(DialogKey.MapActionsTravelTime));
            Assert.False(builder.DialogViewed(DialogKey.MapActionsDistance));
        }

        [Fact]
        public void FailedValidationKeepsTheDialogOpen()
        {
            var activity = TestHost.Start();
            var valid = false;
            var ran = 0;
            // The validator reads valid on each tap. While it returns false the dialog stays open
            // and PositiveAction is skipped. After it returns true one tap closes the dialog and
            // runs the action once.
            activity.CustomDialogBuilder().Show(new NotificationArgs { Message = "Name?", ValidatePositiveAction = () => valid, PositiveAction = () => ran++ });

            AndroidDevice.Tap(Id.featureDialog_positiveButton);
            Assert.Single(AndroidDevice.Dialogs);
            Assert.Equal(0, ran);

            valid = true;
            AndroidDevice.Tap(Id.featureDialog_positiveButton);
            Assert.Empty(AndroidDevice.Dialogs);
            Assert.Equal(1, ran);
        }

        [Fact]
        public void DontShowAgainRunsOnlyWhenTicked()
        {
            var activity = TestHost.Start();
            var asked = 0;
            // The box is never ticked, so the don't-show-again action does not run on the positive
            // tap.
            activity.CustomDialogBuilder().Show(new NotificationArgs { Message = "Tip", DontShowAgainAction = () => asked++ });
            AndroidDevice.Tap(Id.featureDialog_positiveButton);
            Assert.Equal(0, asked);

            var builder = new FeatureDialogBuilder(activity);
            builder.Show(DialogKey.MapActionsDistance);
            // Ticking the box on a keyed feature dialog before the positive tap marks that key
            // viewed.
            AndroidDevice.Check(Id.featureDialog_checkBox);
            AndroidDevice.Tap(Id.featureDialog_positiveButton);
            Assert.True(builder.DialogViewed(DialogKey.MapActionsDistance));
        }

        [Fact]
        public void CancellingTheLoadingDialogCancelsTheTokenWithoutAnError()
        {
            var activity = TestHost.Start();
            var cts = new CancellationTokenSource();
            var task = Task.Delay(Timeout.Infinite, cts.Token);
            // The task never finishes on its own, so only cancelling the passed cts can end it.
            // The fourth argument is null.
            activity.WaitForTask(task, "Downloading file...", "Error downloading file", null, cts);
            Assert.Contains("Downloading file...", AndroidDevice.Dump());

            AndroidDevice.Back();
            Assert.True(TestHost.WaitFor(() => task.IsCanceled));
            Assert.Empty(AndroidDevice.Dialogs);
            // A cancellation closes the dialog without the error toast.
            Assert.False(Toasted("Error downloading file"));

            var other = new CancellationTokenSource();
            // Built directly rather than through WaitForTask, so it runs on the UI thread. Back
            // still cancels the source it was given.
            AndroidDevice.RunOnUi(() => new LoadingDialogBuilder(activity).Show(other));
            AndroidDevice.Back();
            Assert.True(other.IsCancellationRequested);
        }

        [Fact]
        public void AFailedTaskClosesTheLoadingDialogAndShowsTheError()
        {
            var activity = TestHost.Start();
            // The task throws, and LogExceptions wraps it. The loading dialog shows the given
            // error text as a toast and then closes.
            activity.WaitForTask(TaskActionsDroid.LogExceptions(Task.Run(() => throw new InvalidOperationException("boom"))), "Fetching devices...", "Error retrieving devices");
            Assert.True(Toasted("Error retrieving devices"));
            Assert.True(TestHost.WaitFor(() => AndroidDevice.Dialogs.Count == 0));
        }
    }
}
