/*
 * Shows the pre-match dialog with each player's name, icons, speed and airtime, and hides it by
 * itself once its animator reaches the "Done" state. Show fires the Start trigger and records
 * whether the animator is already in "Done". Validate runs every Update and returns true only on
 * the frame the state changes into "Done". A dialog that starts in "Done" therefore must first
 * leave it before it hides.
 */
using elbeRo.EventSystems.Events;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Localization;
using elbeRo.UI.Window;
using CYVATRA.Game;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Score;
using System;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
	public class MultiplayerIntroDialog : AbstractModalDialog<MultiplayerIntroDialog>
	{
		[Serializable]
		private struct PlayerInfoContainer
		{
			public UILabel playerNameLabel;

			public UILabel speedLabel;

			public UILabel airtimeLabel;

			public UISprite playerIcon;

			public UISprite costumeIcon;

			public void InitializePlayer(PlayerData player)
			{
				if (this.playerNameLabel)
				{
					this.playerNameLabel.text = player.PlayerName;
				}
				if (this.playerIcon)
				{
					this.playerIcon.ApplySerializedSprite(player.PlayerIcon, true, false);
				}
				if (this.costumeIcon)
				{
					this.costumeIcon.ApplySerializedSprite(player.PlayerCostume.PreviewImage, true, false);
				}
				if (this.airtimeLabel)
				{
					// P0 prints a fraction as a whole percent in the current culture's format, so
					// an airtime of 0.85 reads as 85 percent.
					this.airtimeLabel.text = player.Airtime.ToString("P0");
				}
				if (this.speedLabel)
				{
					this.speedLabel.text = player.Speed.ToString("P0");
				}
			}
		}

		[SerializeField]
		private MultiplayerIntroDialog.PlayerInfoContainer leftPlayer;

		[SerializeField]
		private MultiplayerIntroDialog.PlayerInfoContainer rightPlayer;

		[SerializeField]
		private Animator animator;

		private bool wasInState;

		public void Show(Action onHide = null, Action onComplete = null)
		{
			base.ShowInternal(onHide, onComplete);
			this.animator.SetTrigger("Start");
			this.wasInState = (this.animator && this.animator.GetCurrentAnimatorStateInfo(0).IsName("Done"));
		}

		protected override void Update()
		{
			base.Update();
			if (this.Validate())
			{
				this.Hide(null);
			}
		}

		public override void UpdateData()
		{
			this.leftPlayer.InitializePlayer(Utilities.LeftPlayer);
			this.rightPlayer.InitializePlayer(Utilities.RightPlayer);
		}

		private bool Validate()
		{
			bool isName = this.animator && this.animator.GetCurrentAnimatorStateInfo(0).IsName("Done");
			// True only on the transition from not-"Done" to "Done"; remaining in "Done" gives
			// false on later frames.
			bool result = (!this.wasInState) ? isName : false;
			this.wasInState = isName;
			return result;
		}
	}
}
