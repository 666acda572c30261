// Stand-in for the publisher SDK's facade (reached through Spil.Instance): ads and analytics with no
// service behind them. Ads are always available and play to their end, with the SDK's callbacks
// fired on later frames from a hidden object; tracking calls are printed ("[Spil] track <event> ...");
// a config value asked for is the caller's default, or empty.
using System;
using System.Collections.Generic;
using System.Linq;
using SelriNex.Unity.Base.SDK;
using UnityEngine;

namespace SelriNex.Unity
{
    public class Spil : MonoBehaviour
    {
        private static Spil instance;

        private readonly List<Action> nextFrame = new List<Action>();

        public static Spil Instance
        {
            get
            {
                // Made on first use, and again after the old one was destroyed.
                if (instance == null)
                {
                    var go = new GameObject("Spil");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Spil>();
                }
                return instance;
            }
        }

        public event Action<enumAdType> OnAdAvailable;
        public event Action<enumAdType> OnAdNotAvailable;
        public event Action OnAdStarted;
        public event Action<SpilAdFinishedResponse> OnAdFinished;

        public void RequestRewardVideo()
        {
            Later(() => OnAdAvailable?.Invoke(enumAdType.RewardVideo));
        }

        public void PlayVideo()
        {
            Play("rewardVideo");
        }

        public void RequestMoreApps()
        {
            Later(() => OnAdAvailable?.Invoke(enumAdType.MoreApps));
        }

        public void PlayMoreApps()
        {
            Play("moreApps");
        }

        public void TrackEvent(string eventName, Dictionary<string, object> parameters = null)
        {
            Track(eventName, parameters == null ? new object[0] : parameters.Select(p => (object)(p.Key + "=" + p.Value)).ToArray());
        }

        public void TrackLevelStartEvent(string level)
        {
            Track("levelStart", level);
        }

        public void TrackLevelCompleteEvent(string level)
        {
            Track("levelComplete", level);
        }

        public void TrackLevelFailedEvent(string level)
        {
            Track("levelFailed", level);
        }

        public void TrackPlayerDiesEvent(string level)
        {
            Track("playerDies", level);
        }

        public void TrackIAPFailedEvent(string error, string sku, string reason = null, string transactionId = null)
        {
            Track("iapFailed", error, sku, reason, transactionId);
        }

        public string GetConfigValue(string key, string defaultValue = "")
        {
            return defaultValue;
        }

        /// <summary>
        /// The ad starts on the next frame and is watched to its end on the one after.
        /// </summary>
        private void Play(string type)
        {
            Track("adStart", type);
            Later(() =>
            {
                OnAdStarted?.Invoke();
                Later(() =>
                {
                    Track("adFinished", type, "close");
                    OnAdFinished?.Invoke(new SpilAdFinishedResponse { type = type, reason = "close", network = "stand-in" });
                });
            });
        }

        private void Later(Action action)
        {
            nextFrame.Add(action);
        }

        private void Update()
        {
            var due = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (var action in due)
            {
                action();
            }
        }

        private static void Track(string eventName, params object[] values)
        {
            Debug.Log("[Spil] track " + eventName + " " + string.Join(" ", values.Where(v => v != null)));
        }
    }
}
