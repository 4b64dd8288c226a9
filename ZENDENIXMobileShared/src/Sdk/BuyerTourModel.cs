/*
 * A buyer tour, identified here only by its name.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class BuyerTourModel
    {
        public string Name { get; set; }
    }
}
