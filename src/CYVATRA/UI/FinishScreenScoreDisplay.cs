/*
 * Counts a label up from zero to the player's current score each time it is enabled. AddScore
 * raises the target and starts a counting coroutine only if none is running. The coroutine steps
 * the shown score each frame, and its handle is cleared when it ends or is killed on disable.
 */
using elbeRo.General;
using elbeRo.Legacy.NGUIExtensions.UI;
using UnityEngine;
using System.Collections;
using elbeRo;
using elbeRo.Extensions;

namespace CYVATRA.UI
{
    [RequireComponent(typeof(UILabel))]
    [AddComponentMenu("CYVATRA/UI/FinishScreenScoreDisplay")]
    public sealed class FinishScreenScoreDisplay : UIBase
    {
        [SerializeField]
        private float countUpSpeed = 1f;

        private int score = 0;
        private UILabel label;
        private int targetScore = 0;
        private float delta;

        private elbeRo.General.Coroutine incrementRoutine;

        protected override void Awake()
        {
            base.Awake();
            this.label = GetComponent<UILabel>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            this.score = 0;
            this.targetScore = 0;
            this.UpdateLabel();

            this.AddScore(LocalPlayer.CurrentPlayerData.ScoreData.CurrentScore);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if(this.incrementRoutine != null)
            {
                this.incrementRoutine.KillCoroutine();
                this.incrementRoutine = null;
            }
        }

        public void AddScore (int s)
        {
            this.targetScore += s;
            // delta is the remaining gap at the last AddScore, and each frame adds delta ×
            // deltaTime × countUpSpeed: a 600-point gap at speed 1 and 60 fps adds 10 per frame,
            // about one second in all; at least 1 is added so small gaps still finish.
            this.delta = this.targetScore - this.score;

            // Only one counting coroutine runs; later calls just raise targetScore, which the
            // running loop picks up.
            if(this.incrementRoutine == null)
            {
                this.incrementRoutine = elbeRo.General.Coroutine.Create(IncrementScore());
                this.incrementRoutine.OnJobComplete += (bool wasKilled) => 
                {
                    this.incrementRoutine = null;
                };

                this.incrementRoutine.Start();
            }

            // The score sound plays on every call, even when a count is already running.
            elbeRo.Audio.AudioManager.Play("score");
        }

        IEnumerator IncrementScore()
        {
            while(score < this.targetScore)
            {
                int inc = Mathf.Max(1, (int)(this.delta * Time.deltaTime * this.countUpSpeed));

                this.score = Mathf.Min(this.score + inc, this.targetScore);
                this.UpdateLabel();


                yield return null;
            }
        }

        void UpdateLabel()
        {
            this.label.text = this.score.IntToStringCulture();
        }
    }
}
