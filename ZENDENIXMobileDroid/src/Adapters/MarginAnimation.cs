/*
 * Android view animation that sets the chosen margins to a value interpolated between two pixel
 * margins on every frame. It then reassigns the layout parameters so the view is laid out again.
 */
using Android.Views;
using Android.Views.Animations;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// Moves the chosen margins of a view from one value to another.
    /// </summary>
    public class MarginAnimation : Animation
    {
        private readonly View view;
        private readonly bool left;
        private readonly bool right;
        private readonly bool top;
        private readonly bool bottom;
        private readonly int fromMargin;
        private readonly int toMargin;

        public MarginAnimation(View view, bool left, bool right, bool top, bool bottom, int fromMargin, int toMargin)
        {
            this.view = view;
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
            this.fromMargin = fromMargin;
            this.toMargin = toMargin;
        }

        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            // Requires margin layout parameters; the cast throws for any other kind.
            var layoutParams = (ViewGroup.MarginLayoutParams)view.LayoutParameters;
            // Linear in the interpolated time: from 0 to 40 at time 0.25 gives 10. The int cast
            // truncates.
            int margin = (int)(fromMargin + (toMargin - fromMargin) * interpolatedTime);
            if (left)
                layoutParams.LeftMargin = margin;
            if (right)
                layoutParams.RightMargin = margin;
            if (top)
                layoutParams.TopMargin = margin;
            if (bottom)
                layoutParams.BottomMargin = margin;
            // Reassigning the parameters requests a new layout, which changing the fields alone
            // would not do.
            view.LayoutParameters = layoutParams;
        }
    }
}
