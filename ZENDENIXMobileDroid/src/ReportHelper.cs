/*
 * Handles generated reports. AddToQueue polls the reports endpoint in the background until the
 * report is ready, then opens it on the UI thread. ViewReport downloads and opens the PDF once
 * storage permission is held. ShowNameDialog asks the user for a report name.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Widget;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.CommonEnums;
using ZENDENIX.Mobile.Shared.Sdk;
using ZENDENIXMobileAndroid;

namespace ZENDENIX.Mobile.Droid
{
	public static class ReportHelper
	{
		public static void AddToQueue(PropertySearchDetailViewModel property, ReportType reportType, int reportId)
		{
			var report = new QueuedReport { ReportId = reportId, ReportType = reportType };
			TaskActionsDroid.LogExceptions(Task.Run(async () =>
			{
				var client = ServiceLocator.Get<IWebApiHttpClientFactory>().Get(HttpAcceptValue.Json, false);
				// Polls every five seconds until the server reports IsReady. Any exception ends
				// the task and is passed to TaskActionsDroid.LogExceptions.
				while (!(await client.SendJsonAsync<QueuedReport>(HttpMethod.Get, $"api/reports/{reportId}", null)).IsReady)
				{
					await Task.Delay(5.Seconds());
				}

				ApplicationContext.Activity?.RunOnUi(() => ViewReport(report, null));
			}));
		}

		public static void ViewReport(QueuedReport report, Action? onOpened)
		{
			// Stored before the permission check, which can return false and end the call.
			PermissionRequestData.Report = report;
			if (!ApplicationContext.Activity.CheckPermissions(Android.Manifest.Permission.WriteExternalStorage, PermissionHelper.REQUEST_REPORT_PERMISSION, Resource.String.permissions_storage, true))
			{
				return;
			}

			ContentHelper.DownloadAndOpenUri(Android.Net.Uri.Parse($"api/reports/{report.ReportId}/file"), $"report-{report.ReportId}.pdf", HttpAcceptValue.Pdf);
			// onOpened runs only when the download was started, not when the permission check
			// failed.
			onOpened?.Invoke();
		}

		public static void ShowNameDialog(string currentName, Action<string> onName)
		{
			var activity = ApplicationContext.Activity;
			var input = new EditText(activity) { Id = Resource.Id.reportName, Text = currentName };
			// OK is accepted only for a name that is not blank, and the callback receives the text
			// untrimmed.
			activity.CustomDialogBuilder().Show(new NotificationArgs
			{
				Title = activity.Resources.GetString(Resource.String.report_name_title),
				MessageContentView = input,
				PositiveButtonText = "OK",
				PositiveAction = () => onName(input.Text),
				ValidatePositiveAction = () => !string.IsNullOrWhiteSpace(input.Text),
				NegativeButtonText = "Cancel",
			});
		}
	}
}
