namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// The look of search-area shapes: a translucent blue fill with a solid blue outline.
    /// </summary>
    public class PolygonParameters
    {
        public int FillColor => 0x400078D7;

        public int StrokeColor => unchecked((int)0xFF0078D7);

        public float StrokeWidth => 4f;
    }
}
