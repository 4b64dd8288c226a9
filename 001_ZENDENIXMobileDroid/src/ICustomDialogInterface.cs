using Android.App;
using Android.Content;

namespace ZENDENIX.Mobile.Droid
{
	public interface ICustomDialogInterface : IDialogInterface
	{
		Dialog Dialog { get; set; }
	}
}
