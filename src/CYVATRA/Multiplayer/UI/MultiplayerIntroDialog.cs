namespace CYVATRA.Multiplayer.UI
{
	using System;
	using UnityEngine;
	using elbeRo.UI.Window;
	using elbeRo.Extensions;
	using CYVATRA.Game;
	using CYVATRA.Multiplayer.Utilities;
	using CYVATRA.Multiplayer.ViewModels;
	using elbeRo.Legacy.NGUIExtensions.Extension;
	
	/// <summary>
	/// Modal intro comparing both players. It hides itself as soon as the animator enters its
	/// "Done" state.
	/// </summary>
	public class MultiplayerIntroDialog : AbstractModalDialog<MultiplayerIntroDialog>
	{
		/// <summary>
		/// The container for the left player's info.
		/// </summary>
		[SerializeField]
		private PlayerInfoContainer leftPlayer;
		/// <summary>
		/// The container for the right player's info.
		/// </summary>
		[SerializeField]
		private PlayerInfoContainer rightPlayer;
		/// <summary>
		/// The animator used to animate the dialog.
		/// </summary>
		[SerializeField]
		private Animator animator;

		/// <summary>
		/// Indicates if the animation was in the finished state in the previous frame.
		/// </summary>
		private bool wasInState;

		#region API
		/// <summary>
		/// Shows the multiplayer intro dialog.
		/// </summary>
		public void Show(Action onHide = null, Action onComplete = null) 
		{
			ShowInternal(onHide, onComplete);

			// wasInState is sampled right after the trigger, so a dialog that is still in "Done"
			// from an earlier run does not hide itself on the first frame.
			animator.SetTrigger("Start");
			wasInState = animator && animator.GetCurrentAnimatorStateInfo(0).IsName("Done");
		}
		#endregion

		#region MonoBehaviour

		protected override void Update()
		{
			base.Update();

			if (Validate()) 
			{
				Hide();
			}
		}
		#endregion

		/// <summary>
		/// Updates data in both info containers.
		/// </summary>
		public override void UpdateData()
		{
			// Each side gets the user's own leaderboard entry when that side is the user, and the
			// opponent's entry otherwise.
			LeaderboardEntryViewModel leftEntry = !MultiplayerUtilities.LeftPlayer.IsUser ? MultiplayerManager.OpponentEntry : MultiplayerManager.PlayerEntry;
			LeaderboardEntryViewModel rightEntry = !MultiplayerUtilities.RightPlayer.IsUser ? MultiplayerManager.OpponentEntry : MultiplayerManager.PlayerEntry;

			leftPlayer.InitializePlayer(MultiplayerUtilities.LeftPlayer, leftEntry);
			rightPlayer.InitializePlayer(MultiplayerUtilities.RightPlayer, rightEntry);
		}

		/// <summary>
		/// Calculates if this dialog can be hidden.
		/// </summary>
		/// <returns>True if the animation has just reached its done state, otherwise false</returns>
		private bool Validate() 
		{
			bool isInState = animator && animator.GetCurrentAnimatorStateInfo(0).IsName("Done");
			// Only the frame where "Done" is first entered returns true, so Hide runs once for
			// each time the state is reached.
			bool result = !wasInState && isInState;
			wasInState = isInState;

			return result;
		}

		/// <summary>
		/// Structure to store the game objects for players</summary>
		[Serializable]
		private struct PlayerInfoContainer
		{
			/// <summary>
			/// The label for the player's name.
			/// </summary>
			public UILabel playerNameLabel;
			/// <summary>
			/// The label for the player's speed.
			/// </summary>
			public UILabel speedLabel;
			/// <summary>
			/// The label for the player's air time.
			/// </summary>
			public UILabel airtimeLabel;
			/// <summary>
			/// The sprite for the player's icon.
			/// </summary>
			public UISprite playerIcon;
			/// <summary>
			/// The sprite for the player's costume icon.
			/// </summary>
			public UISprite costumeIcon;
			/// <summary>
			/// The sprite for the player's trophy icon.
			/// </summary>
			public UISprite trophyIcon;

			/// <summary>
			/// The label for the player's rating.
			/// </summary>
			public UILabel ratingLabel;

			/// <summary>
			/// Initializes the player with the specified information.
			/// </summary>
			/// <param name="player">Player data object</param>
			/// <param name="entry">Leaderboardentry for the player</param>
			public void InitializePlayer(PlayerData player, LeaderboardEntryViewModel entry) 
			{
				if (playerNameLabel) 
				{
					playerNameLabel.text = player.PlayerName;
				}

				if (playerIcon) 
				{
					playerIcon.ApplySerializedSprite(player.PlayerIcon);
				}

				if (costumeIcon) 
				{
					costumeIcon.ApplySerializedSprite(player.PlayerCostume.PreviewImage);
				}

				if (airtimeLabel) 
				{
					// The value is shown as a whole-number percent, for example 0.75 shows as "75
					// %" in the current culture.
					airtimeLabel.text = player.Airtime.ToString("P0");
				}

				if (speedLabel) 
				{
					speedLabel.text = player.Speed.ToString("P0");
				}

				// Without a leaderboard entry, the rating label is hidden and the trophy icon
				// keeps its previous sprite.
				if (ratingLabel) 
				{
					ratingLabel.gameObject.SetActive(entry != null);

					if (entry != null) 
					{
						ratingLabel.text = entry.Rating.ToString();
					}
				}

				if (trophyIcon && entry != null) 
				{
					trophyIcon.ApplySerializedSprite(MultiplayerUtilities.GetLeagueIcon(entry.League), false, true);
				}
			}
		}
	}
}
