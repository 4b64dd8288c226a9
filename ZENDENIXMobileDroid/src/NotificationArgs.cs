/*
 * Carries what a feature dialog shows: header image and title, the message as text, resource or
 * custom view, and the footer. It also holds the positive and negative button text, actions and
 * style, and the listener that closes the dialog. Resource ids count only above zero and then win
 * over the matching text. A custom view wins over text and, on the positive side, over the button
 * itself.
 */
using Android.Views;

namespace ZENDENIX.Mobile.Droid
{
	public class NotificationArgs
	{
		public enum ButtonStyle { Default, RedWithWhiteText, WhiteWithRedText }

		public NotificationArgs()
		{
			// A fresh instance has a default listener for the button handlers to close the dialog
			// through.
			CustomDialogListener = new CustomDialogListener();
			// -1 means no maximum width is applied.
			MaxWidth = -1;
			CancelOnTouchOutside = true;
		}

		public int ImageResourceId { get; set; }
		public int TitleResourceId { get; set; }
		public string Title { get; set; }
		public int MessageResourceId { get; set; }
		public string Message { get; set; }
		public View MessageContentView { get; set; }
		public string FooterMessage { get; set; }
		public string PositiveButtonText { get; set; }
		public System.Action PositiveAction { get; set; }
		public bool HidePositiveButton { get; set; }
		public ButtonStyle PositiveButtonStyle { get; set; }
		public View PositiveActionsContentView { get; set; }
		/// <summary>
		/// Returning false keeps the dialog open on a positive click.
		/// </summary>
		public System.Func<bool> ValidatePositiveAction { get; set; }
		public void SetPositiveButton(string positiveButtonText, System.Action positiveAction)
		{
			PositiveButtonText = positiveButtonText;
			PositiveAction = positiveAction;
		}

		public string NegativeButtonText { get; set; }
		public System.Action NegativeAction { get; set; }
		public bool HideNegativeButton { get; set; }
		public void SetNegativeButton(string negativeButtonText, System.Action negativeAction)
		{
			NegativeButtonText = negativeButtonText;
			NegativeAction = negativeAction;
		}

		public ICustomDialogInterface CustomDialogListener { get; set; }
		public System.Action DontShowAgainAction { get; set; }
		public int MaxWidth { get; set; }
		public int BackgroundResourceId { get; set; }
		public bool CancelOnTouchOutside { get; set; }
		public bool ShowKeyboard { get; set; }
		public int FeatureImageResourceId { get; set; }
	}
}
