/*
 * Turns a feature dialog key into NotificationArgs whose don't-show-again action records the key
 * as viewed, through the activity that is current at click time.
 */
namespace ZENDENIX.Mobile.Droid
{
	/// <summary>
	/// The announcement shown for a feature key.
	/// </summary>
	public class FeatureNotificationArgumentsBuilder
	{
		readonly DialogKey dialogKey;

		public FeatureNotificationArgumentsBuilder(DialogKey dialogKey)
		{
			this.dialogKey = dialogKey;
		}

		public NotificationArgs Build()
		{
			var args = new NotificationArgs
			{
				DontShowAgainAction = () => ApplicationContext.Activity?.CustomDialogBuilder().AddDialogViewed(this.dialogKey)
			};

			// Keys without a case get no title or message, so the dialog builder hides both text
			// views.
			switch (this.dialogKey)
			{
				case DialogKey.MapActionsTravelTime:
					args.TitleResourceId = Resource.String.feature_travel_time_title;
					args.MessageResourceId = Resource.String.feature_travel_time_message;
					break;

				case DialogKey.MapActionsDistance:
					args.TitleResourceId = Resource.String.feature_distance_title;
					args.MessageResourceId = Resource.String.feature_distance_message;
					break;
			}

			return args;
		}
	}
}
