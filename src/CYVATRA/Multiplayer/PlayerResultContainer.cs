/*
 * Shows one player's result on the finish screen. FillPlayerData must run first: it resets the
 * score label to zero, stores the target score and match result, hides the coins label and returns
 * any win effects left from an earlier fill. Animate then counts the label up to the target. When
 * the count ends, it plays the finish effects, spawns the win effects on a win and starts the
 * costume's finish animation. ClearEffects returns the pooled win effects and resets the update
 * particles.
 */
using CYVATRA.UI.Effects;
using UnityEngine;
using elbeRo.Pooling;
using elbeRo.Utilities;
using System.Collections.Generic;
using CYVATRA.Multiplayer.Score;
using CYVATRA.UI.Menu;
using CYVATRA.Game;

namespace CYVATRA.Multiplayer
{
    [System.Serializable]
    public class PlayerResultContainer
    {
        [SerializeField]
        private UIFinishScreenPreview costumePreview = null;

        [SerializeField]
        private UILabel nameLabel = null;

        [SerializeField]
        private UILabel scoreLabel = null;

        [SerializeField]
        private UILabel highestComboLabel = null;

        [SerializeField]
        private UILabel coinsLabel = null;

        [SerializeField]
        private GameObject counterFinishFX = null;

        [SerializeField]
        private Vector3 wobbleStrength = default(Vector3);

        [SerializeField]
        private float wobbleTime = default(float);

        [SerializeField]
        private Transform winFXContainer = null;

        [SerializeField]
        private List<GameObject> winEffects = null;

        [SerializeField]
        private ParticleSystem updateEffect = null;

        /// <summary>
        /// Score that the count-up in Animate runs toward; set by FillPlayerData.
        /// </summary>
        private int scoreTarget = 0;
        private int scoreValue = 0;

        private MatchResult matchResult;

        /// <summary>
        /// Pooled win-effect instances spawned by Animate, kept so that ClearEffects can hand them
        /// back to the pool.
        /// </summary>
        private List<GameObject> winFxInstances = new List<GameObject>();

        public int ScoreValue
        {
            // Every write also refreshes the score label, so the counter callback in Animate
            // updates the display just by assigning here.
            set
            {
                scoreValue = value;
                scoreLabel.text = scoreValue.IntToStringCulture();
            }

            get
            {
                return scoreValue;
            }
        }

        public UILabel CoinsLabel { get { return coinsLabel; } }

        public UILabel NameLabel { get { return nameLabel; } }

        // Constructor
        public PlayerResultContainer()
        {
        }

        public void Animate(float time = 1f)
        {
            // Counts from the current ScoreValue, which is 0 right after FillPlayerData, up to
            // scoreTarget over the given number of seconds.
            CounterUtility.StartCountUpTime(ScoreValue, scoreTarget, time, onUpdate: i => { ScoreValue = i; }, onCompleted: () =>
            {
                scoreLabel.transform.WobbleOnce(wobbleStrength, wobbleTime);

                
                GameObjectPool.Instantiate(counterFinishFX, scoreLabel.transform, scoreLabel.transform.position);

                if(matchResult == MatchResult.Win)
                {
                    for(int i=0; i<winEffects.Count; i++)
                    {
                        var fx = GameObjectPool.Instantiate(winEffects[i], winFXContainer, winFXContainer.position);
                        // The prefab's own world position is reused as the local offset under
                        // winFXContainer.
                        fx.transform.localPosition = winEffects[i].transform.position;
                        winFxInstances.Add(fx);
                    }
                }

                // Wins and draws both pass true; only Fail passes false.
                costumePreview.PlayFinishAnimation(matchResult != MatchResult.Fail);
            } );
        }

        public void FillPlayerData(int score, PlayerData playerData, MatchResult result)
        {
            this.NameLabel.text = playerData.PlayerName;
            ScoreValue = 0;
            this.scoreTarget = score;
            this.matchResult = result;

            CoinsLabel.gameObject.SetActive(false);

            ClearEffects();

            // A highest combo of 12 is shown as "12x".
            highestComboLabel.text = playerData.ScoreData.HighestCombo.ToString() + "x";
            costumePreview.SetCostume(playerData.PlayerCostume, playerData.CurrentEquip);
        }

        public void PlayUpdateEffect()
        {
            if(updateEffect)
                updateEffect.Play();
        }

        public void ClearEffects()
        {
            // Each pooled instance is handed back before the list is emptied, so a later fill
            // starts with no win effects left over.
            for (int i = winFxInstances.Count - 1; i >= 0; --i)
            {
                GameObjectPool.ReturnToPool(winFxInstances[i]);
            }

            winFxInstances.Clear();

            if (updateEffect)
                updateEffect.Clear(true);


        }
    }

}
