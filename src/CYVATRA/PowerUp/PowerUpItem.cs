using System.Collections.Generic;
using elbeRo.Pooling;
using CYVATRA.Platform.IAP;
using UnityEngine;

namespace CYVATRA.PowerUp
{
    /// <summary>
    /// A power-up sold in the shop and offered before a show: bought through its store item, or
    /// tried out for one show. Active, it spawns its effect on the dolphin.
    /// </summary>
    public class PowerUpItem : PowerUpBase
    {
        [SerializeField]
        private GameObject attachPrefab;

        public override void Buy()
        {
            if (IapItem)
            {
                IAPManager.Instance.PurchaseItemParentalGate(IapItem.Sku);
            }
        }

        public override void AttachToTarget(GameObject target, ref List<GameObject> result)
        {
            if (attachPrefab)
            {
                result.Add(GameObjectPool.Instantiate(attachPrefab, target.transform));
            }
        }
    }
}
