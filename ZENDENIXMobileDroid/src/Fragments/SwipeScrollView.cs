using System;

using Android.Util;
using Android.Views;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// The horizontal scroller holding a tablet composite's columns. A horizontal fling of at least
    /// MIN_SWIPE_DP raises SwipedLeft or SwipedRight; a handled swipe is not scrolled.
    /// </summary>
    public class SwipeScrollView : HorizontalScrollView
    {
        const int MIN_SWIPE_DP = 50;

        float downX;

        public SwipeScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<SwipeEventArgs> SwipedLeft;

        public event EventHandler<SwipeEventArgs> SwipedRight;

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                downX = e.GetX();
            }
            else if (e.Action == MotionEventActions.Up)
            {
                var distance = e.GetX() - downX;
                if (Math.Abs(distance) >= ScreenHelper.DpToPixels(MIN_SWIPE_DP))
                {
                    var args = new SwipeEventArgs(downX);
                    (distance > 0 ? SwipedRight : SwipedLeft)?.Invoke(this, args);
                    if (args.Handled)
                    {
                        return true;
                    }
                }
            }

            return base.DispatchTouchEvent(e);
        }
    }
}
