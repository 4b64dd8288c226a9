/*
 * Carries only its sender; the message type itself is the signal.
 */
namespace ZENDENIX.Mobile.Shared
{
    public class PropertyModeRefreshMessage : TinyMessageBase
    {
        public PropertyModeRefreshMessage(object sender) : base(sender)
        {
        }
    }
}
