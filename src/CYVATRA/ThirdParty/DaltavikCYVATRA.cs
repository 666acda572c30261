using elbeRo.Singleton;
using SelriNex.Unity;

namespace CYVATRA.ThirdParty
{
    /// <summary>
    /// The game's side of the publisher's store service: reads its remote config values (empty when
    /// none is set).
    /// </summary>
    public sealed class DaltavikCYVATRA : AbstractSingleton<DaltavikCYVATRA>
    {
        public string GetConfig(string key)
        {
            return Spil.Instance.GetConfigValue(key);
        }
    }
}
