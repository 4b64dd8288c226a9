namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// A fragment's state, kept as JSON in its arguments and saved state.
    /// </summary>
    public class FragmentBundle
    {
    }
}
