/*
 * Shows one player's running score and a coin anchor that flying score messages travel to. A
 * static map links each PlayerData to its live display. InitializePlayer registers the display and
 * OnDisable unregisters it, and ScoreMessageCYVATRA looks displays up through GetDisplay.
 * ShowEffect plays sound and a pooled effect, then counts the label up from the shown value to the
 * ScoreManager total.
 */
using UnityEngine;
using System.Collections.Generic;

using elbeRo;
using elbeRo.Audio;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Extension;
using CYVATRA.Game;

namespace CYVATRA.UI.Score
{
	[AddComponentMenu("CYVATRA/UI/ScoreDisplay")]
	public sealed class ScoreDisplay : elbeRo.Legacy.NGUIExtensions.UI.UIBase
	{
		[SerializeField] private AudioClip sound;
		[SerializeField] private Transform coin;
		[SerializeField] private GameObject effectPrefab;
		[SerializeField] private UILabel label;
		[SerializeField] private UILabel playerNameLabel;
		[SerializeField] private UISprite playerIcon;
		[SerializeField] private float countUpTime = .5F;
		
		private elbeRo.General.Coroutine countUpCoroutine;
		
		private int score;
		
		/// <summary>
		/// Shared by every instance. Registering a second display for the same player replaces the
		/// first. A null player is ignored on register and remove, and gives null on lookup.
		/// </summary>
		private static Dictionary<PlayerData, ScoreDisplay> currentDisplays = new Dictionary<PlayerData, ScoreDisplay>();
		
		public PlayerData Player
		{
			get;
			private set;
		}
		
		public int Score
		{
			get
			{
				return this.score;
			}
			
			set
			{
				this.score = value;
				
				this.label.text = this.score.IntToStringCulture();
			}
		}
		
		public Transform Coin
		{
			get
			{
				return this.coin;
			}
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			// OnEnable sets the shown score to zero. A later InitializePlayer then sets it to the
			// player's current score.
			this.Score = 0;
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
			
			RemoveDisplay(this.Player);
		}
		
		public void InitializePlayer(PlayerData playerData)
		{
			this.Player = playerData;
			
			RegisterDisplay(this.Player, this);
			
			this.Score = this.Player.ScoreData.CurrentScore;
			
			if (this.playerNameLabel)
			{
				this.playerNameLabel.text = this.Player.PlayerName;
			}
			
			if (this.playerIcon)
			{
				this.playerIcon.ApplySerializedSprite(this.Player.PlayerCostume.PreviewImage);
			}
		}
		
		public static void RegisterDisplay(PlayerData player, ScoreDisplay display)
		{
			if (player == null)
				return;
			
			currentDisplays[player] = display;
		}
		
		public static void RemoveDisplay(PlayerData player)
		{
			if (player == null)
				return;
			
			if (currentDisplays.ContainsKey(player))
			{
				currentDisplays.Remove(player);
			}
		}
		
		public static ScoreDisplay GetDisplay(PlayerData player)
		{
			if (player == null)
				return null;
			
			if (currentDisplays.ContainsKey(player))
			{
				return currentDisplays[player];
			}
			
			return null;
		}
		
		public void ShowEffect()
		{
			if (this.sound)
			{
				AudioManager.PlayOneShot(this.sound);
			}
			
			if (this.effectPrefab)
			{
				GameObject g = elbeRo.Pooling.GameObjectPool.Instantiate(this.effectPrefab, this.cachedTransform);
				g.transform.position = this.cachedTransform.position;
				g.transform.localScale = Vector3.one;
			}
			
			if (countUpCoroutine != null)
			{
				countUpCoroutine.KillCoroutine();
				
				countUpCoroutine = null;
			}
			
			// The count starts at the displayed score, not at zero. For example, if 200 is shown
			// and ScoreManager reports 350, the label ticks from 200 to 350 over countUpTime. Each
			// tick writes the field directly and bypasses the Score setter. Any earlier count is
			// killed first, so only one runs at a time.
			countUpCoroutine = elbeRo.Utilities.CounterUtility.StartCountUpTime(this.score, CYVATRA.Score.ScoreManager.GetScore(this.Player).CurrentScore, this.countUpTime, 0, delegate(int s)
			{
				score = s;
				this.label.text = score.IntToStringCulture();
			}, null, delegate()
			{
				countUpCoroutine = null;
			});
		}
	}
}
