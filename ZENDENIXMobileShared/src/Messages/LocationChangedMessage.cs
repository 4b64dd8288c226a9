/*
 * Carries a new location point as its content to subscribers of this message type.
 */
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    public class LocationChangedMessage : GenericTinyMessage<GeoPointModel>
    {
        public LocationChangedMessage(object sender, GeoPointModel content) : base(sender, content)
        {
        }
    }
}
