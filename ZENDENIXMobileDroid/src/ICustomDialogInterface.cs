/*
 * A dialog interface that also exposes, and lets callers replace, the Dialog it refers to.
 */
using Android.App;

namespace ZENDENIX.Mobile.Droid
{
	public interface ICustomDialogInterface : IDialogInterface
	{
		Dialog Dialog { get; set; }
	}
}
