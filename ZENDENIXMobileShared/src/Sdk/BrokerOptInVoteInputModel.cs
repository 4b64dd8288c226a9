/*
 * Request body carrying the user's yes or no broker opt-in vote.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class BrokerOptInVoteInputModel
    {
        public bool Vote { get; set; }
    }
}
