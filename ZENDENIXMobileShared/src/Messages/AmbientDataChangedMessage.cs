/*
 * Carries an AmbientData result to subscribers of this message type.
 */
using ZENDENIX.Mobile.Shared.AdvancedSearch;

namespace ZENDENIX.Mobile.Shared
{
    public class AmbientDataChangedMessage : GenericTinyMessage<AmbientData>
    {
        public AmbientDataChangedMessage(object sender, AmbientData content) : base(sender, content)
        {
        }
    }
}
