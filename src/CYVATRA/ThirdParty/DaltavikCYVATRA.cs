using elbeRo.Singleton;
using SelriNex.Unity;

namespace CYVATRA.ThirdParty
{
    /// <summary>
    /// The game's side of the publisher's store service: reads its remote config values (empty when
    /// none is set) and tracks the reward buttons' clicks. Created on first access when no scene
    /// holds it.
    /// </summary>
    public sealed class DaltavikCYVATRA : AutoCreatedMonoBehaviourSingleton<DaltavikCYVATRA>
    {
        public void TrackRewardButtonClick(string type)
        {
            Spil.Instance.TrackEvent("rewardButtonClicked", new System.Collections.Generic.Dictionary<string, object> { { "type", type } });
        }

        public string GetConfig(string key)
        {
            return Spil.Instance.GetConfigValue(key);
        }
    }
}
