/*
 * Marker every hub message implements; the hub constrains subscribing and publishing to it.
 */
namespace ZENDENIX.Mobile.Shared
{
    public interface ITinyMessage
    {
    }
}
