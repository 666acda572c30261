/*
 * Links a league to its button and toggles between an active and an inactive sprite, keeping
 * exactly one of them enabled.
 */
using System;

using UnityEngine;
using elbeRo.Extensions;

namespace CYVATRA.Multiplayer.UI
{
	[Serializable]
	public struct LeagueButton
	{
		public LeagueType league;
		public GameObject button;
		public UISprite activeSprite;
		public UISprite inactiveSprite;

		public void SetSelected(bool selected)
		{
			activeSprite.enabled = selected;
			inactiveSprite.enabled = !selected;
		}
	} 
}
