/*
 * Message carrying the user's map settings after a change, with a flag that tells receivers
 * whether the map type itself changed.
 */
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid
{
    public class MapSettingsChangedMessage : GenericTinyMessage<DroidUserSettings>
    {
        public MapSettingsChangedMessage(object sender, DroidUserSettings content, bool mapTypeChanged) : base(sender, content)
        {
            MapTypeChanged = mapTypeChanged;
        }

        public bool MapTypeChanged { get; }
    }
}
