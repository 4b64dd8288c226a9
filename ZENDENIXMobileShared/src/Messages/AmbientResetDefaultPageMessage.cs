/*
 * Carries the sender and, when assigned, the ambient page currently visible; VisiblePage is
 * otherwise null.
 */
using ZENDENIX.Mobile.Shared.AmbientEnums;

namespace ZENDENIX.Mobile.Shared
{
    public class AmbientResetDefaultPageMessage : TinyMessageBase
    {
        public AmbientResetDefaultPageMessage(object sender) : base(sender)
        {
        }

        public AmbientPage? VisiblePage { get; set; }
    }
}
