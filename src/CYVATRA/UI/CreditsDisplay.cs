/*
 * Shows the local player's credit balance for one money type in a label and refreshes it when a
 * related PlayerPrefs key changes. Awake shows the balance without animation. OnEnable catches up
 * on changes missed while disabled and subscribes to PlayerPrefsEvent, and OnDisable unsubscribes.
 * With useCountEffect, a change is animated by a counting coroutine from currentCredits to the new
 * value instead of jumping.
 */
namespace CYVATRA.UI
{
    using elbeRo.EventSystems;
    using elbeRo.EventSystems.Events;
    using elbeRo.Extensions;
    using elbeRo.General;
    using elbeRo.Legacy.NGUIExtensions.UI;
    using elbeRo.Utilities;

    using UnityEngine;

    [AddComponentMenu("CYVATRA/UI/CreditsDisplay"), RequireComponent(typeof(UILabel))]
    public class CreditsDisplay : UIBase
    {
        /// <summary>
        /// The value the label is heading to; StartCountUp sets it to the target when the count
        /// starts, not when it finishes.
        /// </summary>
        private int currentCredits;
        private elbeRo.General.Coroutine countUpCoroutine;
        private UILabel label;
        [SerializeField]
        private MoneyType moneyType;
        [SerializeField]
        private float speed = 2f;
        [SerializeField]
        private bool useCountEffect;

        protected override void Awake()
        {
            base.Awake();
            this.label = base.GetComponent<UILabel>();
            this.currentCredits = LocalPlayer.GetCredits(this.moneyType);
            this.label.text = this.currentCredits.IntToStringCulture(null);
        }

        private void HandlePlayerPrefsChanged(PlayerPrefsEvent e)
        {
            // The balance is tracked under the base key and its "_Deposit" and "_Withdraw"
            // variants; a change to any of the three triggers a refresh.
            string moneyPlayerPrefName = CurrencyUtils.GetMoneyPlayerPrefName(this.moneyType);
            string depositPrefName = moneyPlayerPrefName + "_Deposit";
            string withdrawPrefName = moneyPlayerPrefName + "_Withdraw";
            if (((e.Key == moneyPlayerPrefName) || (e.Key == depositPrefName)) || (e.Key == withdrawPrefName))
            {
                int credits = LocalPlayer.GetCredits(this.moneyType);
                if (!this.useCountEffect)
                {
                    this.currentCredits = credits;
                    this.label.text = credits.IntToStringCulture(null);
                }
                else
                {
                    this.StartCountUp(credits);
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventSystem.Instance.RemoveListener<PlayerPrefsEvent>(new EventSystem.EventDelegate<PlayerPrefsEvent>(this.HandlePlayerPrefsChanged));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            int credits = LocalPlayer.GetCredits(this.moneyType);
            // When the balance is unchanged nothing happens, so an enable does not restart the
            // animation.
            if (this.currentCredits != credits)
            {
                if (this.useCountEffect)
                {
                    this.StartCountUp(credits);
                }
                else
                {
                    this.currentCredits = credits;
                    this.label.text = credits.IntToStringCulture(null);
                }
            }
            // Listens only while enabled; changes made meanwhile are caught by the comparison
            // above on the next enable.
            EventSystem.Instance.AddListener<PlayerPrefsEvent>(new EventSystem.EventDelegate<PlayerPrefsEvent>(this.HandlePlayerPrefsChanged));
        }

        public void StartCountUp(int target)
        {
            // A running count is killed first. The new one starts from currentCredits, which
            // already holds the old target, so a count from 100 to 500 cut off at 300 by a new
            // target of 800 jumps the label to 500 and counts on to 800.
            if (this.countUpCoroutine != null)
            {
                this.countUpCoroutine.KillCoroutine();
                this.countUpCoroutine = null;
            }
            this.countUpCoroutine = CounterUtility.StartCountUp(this.currentCredits, target, this.speed, 0f, delegate (int value) {
                this.label.text = value.IntToStringCulture(null);
            }, null, delegate {
                this.countUpCoroutine = null;
            });
            // Updated at once, so the next comparison or count treats the target as already shown.
            this.currentCredits = target;
        }
    }
}
