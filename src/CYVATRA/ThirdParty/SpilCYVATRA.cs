using System;
using System.Collections.Generic;
using elbeRo.Singleton;
using SelriNex.Unity;
using SelriNex.Unity.Base.SDK;

namespace CYVATRA.ThirdParty
{
    /// <summary>
    /// The game's side of the publisher SDK: keeps a rewarded video requested, plays it for one
    /// caller at a time, reads the remote config and tracks the game's events.
    /// </summary>
    public sealed class SpilCYVATRA : AutoCreatedMonoBehaviourSingleton<SpilCYVATRA>
    {
        private Action<bool> onVideoFinished;
        private Action onVideoError;

        public bool IsRewardedVideoAvailable { get; private set; }

        protected override void OnAwake()
        {
            base.OnAwake();
            Spil.Instance.OnAdAvailable += HandleAdAvailable;
            Spil.Instance.OnAdNotAvailable += HandleAdNotAvailable;
            Spil.Instance.OnAdFinished += HandleAdFinished;
            Spil.Instance.RequestRewardVideo();
        }

        /// <summary>
        /// The callback hears true when the video was watched to its end (closed, not dismissed).
        /// onError is called instead when the SDK answers that no video can play.
        /// </summary>
        public void ShowRewardedVideo(Action<bool> onComplete, Action onError = null)
        {
            onVideoFinished = onComplete;
            onVideoError = onError;
            IsRewardedVideoAvailable = false;
            Spil.Instance.PlayVideo();
        }

        public string GetConfig(string key)
        {
            return Spil.Instance.GetConfigValue(key);
        }

        public void TrackEvent(string eventName, Dictionary<string, string> parameters)
        {
            var values = new Dictionary<string, object>();
            foreach (var parameter in parameters)
            {
                values[parameter.Key] = parameter.Value;
            }
            Spil.Instance.TrackEvent(eventName, values);
        }

        public void TrackRewardButtonClick(string type)
        {
            Spil.Instance.TrackEvent("rewardButtonClicked", new Dictionary<string, object> { { "type", type } });
        }

        private void HandleAdAvailable(enumAdType type)
        {
            if (type == enumAdType.RewardVideo)
            {
                IsRewardedVideoAvailable = true;
            }
        }

        private void HandleAdNotAvailable(enumAdType type)
        {
            if (type == enumAdType.RewardVideo)
            {
                IsRewardedVideoAvailable = false;
                Action onError = onVideoError;
                onVideoError = null;
                if (onError != null)
                {
                    onError();
                }
            }
        }

        /// <summary>
        /// The next video is requested as soon as one has finished.
        /// </summary>
        private void HandleAdFinished(SpilAdFinishedResponse response)
        {
            if (response.GetTypeAsEnum() != enumAdType.RewardVideo)
            {
                return;
            }
            Action<bool> callback = onVideoFinished;
            onVideoFinished = null;
            onVideoError = null;
            Spil.Instance.RequestRewardVideo();
            if (callback != null)
            {
                callback(response.reason == "close");
            }
        }
    }
}
