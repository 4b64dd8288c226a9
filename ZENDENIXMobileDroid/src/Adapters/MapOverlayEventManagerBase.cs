/*
 * Shows and hides the overlay view that a subclass names through OverlayId. Subclasses set
 * layoutView and bundle when they attach.
 */
using Android.Views;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public abstract class MapOverlayEventManagerBase
    {
        protected View layoutView;
        protected MapAdapterBundle bundle;

        protected abstract int OverlayId { get; }

        /// <summary>
        /// ShowOverlay consults this hook, so a subclass can keep its overlay gone. The base always
        /// allows it.
        /// </summary>
        public virtual bool CanShowOverlay()
        {
            return true;
        }

        public void ShowOverlay(View layoutView, bool animate)
        {
            layoutView.FindViewById<View>(OverlayId).Visibility = CanShowOverlay() ? ViewStates.Visible : ViewStates.Gone;
        }

        public void HideOverlay(View layoutView, bool animate)
        {
            layoutView.FindViewById<View>(OverlayId).Visibility = ViewStates.Gone;
        }
    }
}
