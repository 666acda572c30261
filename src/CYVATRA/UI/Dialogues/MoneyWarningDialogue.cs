/*
 * Warning dialog with no data: Show only forwards an optional onHide callback to ShowInternal, and
 * UpdateData has nothing to fill.
 */
using System;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Extensions;
using CYVATRA.Ads;
using CYVATRA.GameLogic;
using CYVATRA.Shop;
using SelriNex.Unity.Helpers.PlayerData;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    public sealed class MoneyWarningDialogue : AbstractDialog<MoneyWarningDialogue>
    {
        public void Show(Action onHide = null)
        {
            ShowInternal(onHide);
        }

        public override void UpdateData()
        {
        }
    }
}
