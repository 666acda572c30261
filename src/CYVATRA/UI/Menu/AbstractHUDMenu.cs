/*
 * Base for in-game HUD menus. While enabled, the menu is published as CurrentHUD and hooks the
 * local player's score events and pause events; it unhooks them on disable. Bonus events show one
 * pooled score message, reused across bonuses until a combo finishes, when it is dismissed and
 * cleared. The pause handler is virtual and empty.
 */
using UnityEngine;
using GamePauseEvent = elbeRo.EventSystems.Events.GamePauseEvent;
using CYVATRA.UI.Score;
using CYVATRA.Score;
using CYVATRA.GameLogic;
using elbeRo.Pooling;

namespace CYVATRA.UI.Menu
{
    public abstract class AbstractHUDMenu : UIMDSMenu
    {
        protected AbstractHUDMenu()
        {
        }

        /// <summary>
        /// Set on enable to the most recently enabled HUD; this class's OnDisable does not clear
        /// it.
        /// </summary>
        public static AbstractHUDMenu CurrentHUD
        {
            get;
            protected set;
        }

        [SerializeField]
        private Transform poiContainer;

        public Transform PoiContainer
        {
            get { return poiContainer; }
        }

        [SerializeField]
        protected ScoreMessageCYVATRA messagePrefab;
        [SerializeField]
        protected ScoreDisplay leftScoreDisplay;

        /// <summary>
        /// The single bonus message for the local player, taken from the pool on the first bonus
        /// and kept until ClearLeftPlayerMessage.
        /// </summary>
        protected ScoreMessageCYVATRA currentLeftPlayerMessage;
    	protected override void OnEnable () 
    	{
            base.OnEnable();
            CurrentHUD = this;

            RegisterScoreHandler();

            elbeRo.EventSystems.EventSystem.Instance.AddListener<GamePauseEvent>(HandleGamePaused);
    	}

        /// <summary>
        /// Dismisses any open message before unhooking, so no message stays on screen after the HUD
        /// is disabled.
        /// </summary>
        protected virtual void OnDisable()
        {
            ClearLeftPlayerMessage();
            
            CleanUpScoreHandler();
            
            elbeRo.EventSystems.EventSystem.Instance.RemoveListener<GamePauseEvent>(HandleGamePaused);
        }

        protected virtual void HandleGamePaused(GamePauseEvent e)
        {
           
        }


        #region ScoreHandling
        /// <summary>
        /// Each subscription here must be mirrored in CleanUpScoreHandler, which removes the same
        /// two handlers from the same score object.
        /// </summary>
        protected virtual void RegisterScoreHandler()
        {
            ScoreManager.GetScore(LocalPlayer.CurrentPlayerData).OnShowBonus += HandleShowBonus;
            ScoreManager.GetScore(LocalPlayer.CurrentPlayerData).OnComboFinished += HandleLeftPlayerComboFinished;

            leftScoreDisplay.InitializePlayer(LocalPlayer.CurrentPlayerData);
        }

        protected virtual void CleanUpScoreHandler()
        {
            ScoreManager.GetScore(LocalPlayer.CurrentPlayerData).OnShowBonus -= HandleShowBonus;
            ScoreManager.GetScore(LocalPlayer.CurrentPlayerData).OnComboFinished -= HandleLeftPlayerComboFinished; 
        }

        protected virtual void HandleShowBonus(ScoreBonus bonus)
        {
            // A missing prefab, or a bonus without ShowMessage, produces no message.
            if(messagePrefab && bonus.ShowMessage)
            {
                if (!currentLeftPlayerMessage)
                    currentLeftPlayerMessage = GameObjectPool.Instantiate(messagePrefab.gameObject, cachedTransform).GetComponent<ScoreMessageCYVATRA>();

                // An existing message is reused: it bounces, and its text, points, combo count and
                // target are overwritten.
                currentLeftPlayerMessage.Bounce();

                currentLeftPlayerMessage.SetText(bonus.Description);
                currentLeftPlayerMessage.SetPoints(bonus.Points);

                currentLeftPlayerMessage.SetComboCounter(LocalPlayer.CurrentPlayerData.ScoreData.CurrentCombo);

                currentLeftPlayerMessage.SetScoreTarget(LocalPlayer.CurrentPlayerData);
            }
        }

        protected virtual void HandleLeftPlayerComboFinished()
        {
            ClearLeftPlayerMessage();
        }
            
        protected void ClearLeftPlayerMessage()
        {
            if (currentLeftPlayerMessage)
            {
                currentLeftPlayerMessage.Dismiss();
                currentLeftPlayerMessage = null;
            }
        }

        #endregion
    }
}
