/*
 * A buyer-tour flag plus the buyer tour details.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class ReportStateModel
    {
        public bool IsBuyerTour { get; set; }

        public BuyerTourModel BuyerTour { get; set; }
    }
}
