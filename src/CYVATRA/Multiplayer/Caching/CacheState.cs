/*
 * Lists whether a cached entry is valid, expired or missing.
 */
namespace CYVATRA.Multiplayer.Caching
{
    public enum CacheState
    {
        Valid,
        Expired,
        DoesNoExist
    }
}
