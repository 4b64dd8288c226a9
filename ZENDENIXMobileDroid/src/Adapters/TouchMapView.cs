using Android.Gms.Maps;
using Android.Util;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// A map view that, in drawing mode, hands touches to the freehand drawing instead of panning.
    /// </summary>
    public class TouchMapView : MapView
    {
        public TouchMapView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public bool IsDrawingModeEnabled { get; set; }
    }
}
