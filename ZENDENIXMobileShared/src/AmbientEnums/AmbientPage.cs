/*
 * The page values AmbientResetDefaultPageMessage carries in VisiblePage.
 */
namespace ZENDENIX.Mobile.Shared.AmbientEnums
{
    public enum AmbientPage
    {
    }
}
