namespace ZENDENIX.Mobile.Droid
{
	/// <summary>
	/// Stored by value in the "Dialogs-Viewed" setting, so values must never change.
	/// </summary>
	public enum DialogKey
	{
		MapActionsTravelTime = 1,
		MapActionsDistance = 2
	}
}
