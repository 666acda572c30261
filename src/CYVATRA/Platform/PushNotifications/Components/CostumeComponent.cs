/*
 * When its notification is shown, asks RewardManager for a costume reward and shows it if one
 * exists; resetting needs no work.
 */
using UnityEngine;

namespace CYVATRA.Platform.PushNotifications.Components
{
    [AddComponentMenu("Costume")]
    public sealed class CostumeComponent : AbstractPushNotificationComponent
    {
        public override void OnShown()
        {
            Game.Costumes.CostumeItem costume = RewardManager.Instance.GetCostumeReward();
            if (costume)
            {
                RewardManager.Instance.ShowCostumePushNotificationReward(costume);
            }
        }

        public override void OnReset()
        {
        }
    }
}
