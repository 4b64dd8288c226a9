/*
 * Describes how to show a fragment: the target container, back stack handling, whether to add or
 * replace, the transition style, and a Bundle of arguments.
 */
using Android.OS;

using FragmentTransitionStyle = ZENDENIX.Mobile.Shared.CommonEnums.FragmentTransitionStyle;

namespace ZENDENIX.Mobile.Droid
{
    public class NavigationContext
    {
        public Bundle Data { get; } = new Bundle();

        public int ContainerResourceId { get; set; }

        public bool AddToBackStack { get; set; }

        public bool RemovePreviousBackStack { get; set; }

        public bool AddInsteadOfReplace { get; set; }

        public FragmentTransitionStyle TransitionStyle { get; set; }

        public static NavigationContext Default()
        {
            // The plain default targets the main fragment container and adds to the back stack.
            // All other flags stay false.
            return Default(true, Resource.Id.fragment_container);
        }

        public static NavigationContext Default(bool addToBackStack, int containerId)
        {
            return new NavigationContext { AddToBackStack = addToBackStack, ContainerResourceId = containerId };
        }
    }
}
