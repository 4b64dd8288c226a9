/*
 * Gets, sets and clears cached values by string key.
 */
namespace ZENDENIX.Mobile.Shared
{
    public interface ICacheService
    {
        bool TryGet<T>(string key, out T value);

        void Set<T>(string key, T value);

        void Clear();
    }
}
