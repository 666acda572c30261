/*
 * A serializable reward entry that pairs a prize item, a coin count and a sprite, so Unity stores
 * and edits the three together with whatever object holds them.
 */
using elbeRo.Legacy.NGUIExtensions.Base;
using CYVATRA.Shop.Packages.Unlockables;

using System;

using UnityEngine;

namespace CYVATRA.UI.Dialogues.PrizeWheel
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
