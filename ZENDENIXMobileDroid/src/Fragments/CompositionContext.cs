namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// Handed to a composite fragment's constructor by NavigationHelper.Redirect&lt;TFragment, TBundle&gt;.
    /// </summary>
    public class CompositionContext
    {
    }
}
