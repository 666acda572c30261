/*
 * Defines a level entry whose background sprite, icon sprite and title all return null, so it
 * carries no display data of its own.
 */
using CYVATRA.Shop.Packages.Unlockables;
using UnityEngine;

using elbeRo.Legacy.NGUIExtensions.Base;

namespace CYVATRA.Level
{
	public class RateUsLevelData : AbstractLevelData
	{
		public override SerializedSprite BackgroundSprite
		{
			get
			{
				return null;
			}
		}
		public override SerializedSprite IconSprite
		{
			get
			{
				return null;
			}
		}
		public override string Title
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// A package unlock or restore leaves this level unchanged, whatever the restored flag
		/// says.
		/// </summary>
		public override void UnlockByPackage(bool restored)
		{}
	}
}
