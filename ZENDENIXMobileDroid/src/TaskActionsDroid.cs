using System;
using System.Threading.Tasks;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.CommonEnums;

namespace ZENDENIX.Mobile.Droid
{
	public static class TaskActionsDroid
	{
		/// <summary>
		/// Logs the task's fault and returns the task itself, so callers still see the fault.
		/// </summary>
		public static Task LogExceptions(this Task task)
		{
			task.ContinueWith(t => t.Exception.GetBaseException().ProcessError(), TaskContinuationOptions.OnlyOnFaulted);
			return task;
		}

		public static void ProcessError(this Exception ex)
		{
			ServiceLocator.Get<ILoggingService>().Log(LogLevel.Error, ex.ToString());
		}

		public static void ToastError(string message)
		{
			ApplicationContext.Activity?.NotificationDialogBuilder().Error(message);
		}
	}
}
