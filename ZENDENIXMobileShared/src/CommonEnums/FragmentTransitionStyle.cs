/*
 * The animations available when a fragment is shown or replaced.
 */
namespace ZENDENIX.Mobile.Shared.CommonEnums
{
    public enum FragmentTransitionStyle
    {
        Fade,
        SelfModalSlideFromTop,
        SelfModalSlideFromBottom,
        BottomModalSlideAndFade
    }
}
