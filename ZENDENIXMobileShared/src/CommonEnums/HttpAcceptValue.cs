/*
 * Response formats a request can ask for in its Accept header.
 */
namespace ZENDENIX.Mobile.Shared.CommonEnums
{
    public enum HttpAcceptValue
    {
        Json,
        Pdf
    }
}
