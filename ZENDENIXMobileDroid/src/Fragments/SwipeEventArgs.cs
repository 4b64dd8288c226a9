/*
 * Event data for a swipe: the x position where the touch went down, plus a Handled flag a handler
 * can set.
 */
using System;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class SwipeEventArgs : EventArgs
    {
        public SwipeEventArgs(float downX)
        {
            DownX = downX;
        }

        public float DownX { get; }

        public bool Handled { get; set; }
    }
}
