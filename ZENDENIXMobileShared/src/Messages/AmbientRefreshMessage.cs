/*
 * Carries only its sender; the message type alone is the signal.
 */
namespace ZENDENIX.Mobile.Shared
{
    public class AmbientRefreshMessage : TinyMessageBase
    {
        public AmbientRefreshMessage(object sender) : base(sender)
        {
        }
    }
}
