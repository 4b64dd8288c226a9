/*
 * Input for a polygon around Origin for a travel time in Minutes, by walking or driving,
 * optionally at a given day and hour.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class DriveTimePolygonInputModel
    {
        public GeoPointModel Origin { get; set; }

        public int Minutes { get; set; }

        // 0 = Sunday … 6; driving only
        public int? DayOfWeek { get; set; }

        // 0–23; driving only
        public int? HourOfDay { get; set; }

        // 1 = walk, 2 = drive
        public int TravelMode { get; set; }
    }
}
