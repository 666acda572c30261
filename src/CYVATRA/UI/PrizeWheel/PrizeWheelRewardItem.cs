/*
 * Serializable reward entry that combines an AbstractPrizeItem reference, an integer coin amount
 * and a SerializedSprite image.
 */
using System;
using CYVATRA.Shop.Packages.Unlockables;
using UnityEngine;

namespace CYVATRA.UI.PrizeWheel
{
    [Serializable]
    public struct PrizeWheelRewardItem
    {
        [SerializeField]
        public AbstractPrizeItem prizeItem;

        [SerializeField]
        public int coins;

        [SerializeField]
        public SerializedSprite image;
    }
}
