/*
 * Shows a login streak in cycles of interval (5) days. Past days are marked collected, the current
 * day is selected, later days show their coin rewards, and every fifth day shows a chest. Show
 * stores the day and a callback before ShowInternal, and UpdateData lays out the slots. The
 * collect button grants coins through AddReward, either at once or after the chest animation on a
 * special day. AddReward credits the player, runs onCollect, hides this dialog and then opens
 * DailyLoginRewardDialogue with the same amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using elbeRo.Audio;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Localization;
using SelriNex.Unity.Helpers.PlayerData;
using UnityEngine;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.UI.Dialogues
{
    public sealed class DailyLoginBonusDialogue : AbstractDialog<DailyLoginBonusDialogue>
    {
        [SerializeField]
        private UILabel descriptionLabel;

        [SerializeField]
        private GameObject collectButton;

        [SerializeField]
        private UILabel specialDayLabel;

        [SerializeField]
        private GameObject specialDayChest;

        [SerializeField]
        private GameObject contentTable;

        /// <summary>
        /// One entry per visible day; slots are filled in order, starting at the first day of the
        /// current cycle.
        /// </summary>
        [SerializeField]
        private List<Day> daySlots = new List<Day>();

        [SerializeField]
        private Animator chestAnimator;

        [SerializeField]
        private ParticleSystem chestOpenParticles;

        /// <summary>
        /// Coin rewards by index. Lookups past the end return 0 and fall back to defaultReward, or
        /// to specialReward on days divisible by interval.
        /// </summary>
        private List<int> rewardsTable = new List<int> { 250, 500, 750, 1000, 3000 };

        private int defaultReward = 1000;
        private int specialReward = 3000;

        [SerializeField]
        private GameObject topSlot;

        [SerializeField]
        private GameObject bottomSlot;

        [SerializeField]
        private float stayOpenAfterAnimation = 2f;

        private Action onCollect;

        private int currentDay;
        
        /// <summary>
        /// Tracks whether topSlot and bottomSlot currently hold swapped positions, so UpdateData
        /// swaps them only when the layout kind changes.
        /// </summary>
        private bool swapped;

        private int interval = 5; // Every couple of days.

        public void Show(int currentDay, Action onCollect)
        {
            this.currentDay = currentDay;
            this.onCollect = onCollect;
            ShowInternal();
        }

        public override void UpdateData()
        {

            // Example: currentDay 7 gives remain 2 and firstDay 6, so the slots show days 6 to 10.
            // currentDay 5 gives remain 0 and a special day.
            int remain = currentDay % interval; // Progress till next chest
            int firstDay = currentDay - remain + 1; // First day of the bonuses that are shown
            bool specialBonusDay = remain == 0 && currentDay != 0; // Do we give special reward?

            // Without this, day 0 would keep remain 0 and the slot for day 5 would be marked
            // today. With remain 1, the slot for day 1 is marked, the same as for currentDay 1.
            if (currentDay == 0)
            {
                remain = 1;
            }

            if (specialBonusDay)
            {
                // Show "5th day reward" text in first slot
                if (!swapped)
                {
                    // Swaps the world positions of the two slots; the flag stops repeated updates
                    // from swapping them back.
                    Vector3 topPositionCache = topSlot.transform.position;
                    topSlot.transform.position = bottomSlot.transform.position;
                    bottomSlot.transform.position = topPositionCache;
                    
                    swapped = true;
                }

                descriptionLabel.text = Localizer.Get("treasure_day_txt");
                string dayText = Localizer.Get("day_daily_bonus_txt");
                dayText = dayText.Substitute(new Dictionary<string, string> { { "{DAY}", currentDay.ToString() } });
                specialDayLabel.text = dayText;

                // On a special day every slot previews an upcoming day, dimmed and unselected; for
                // example, currentDay 5 shows days 6, 7 and onward.
                for (int i = 0; i < daySlots.Count; i++)
                {
                    dayText = Localizer.Get("day_daily_bonus_txt");

                    dayText = dayText.Substitute(new Dictionary<string, string> { { "{DAY}", (currentDay + i + 1).ToString() } });

                    daySlots[i].day.text = dayText;
                    daySlots[i].day.alpha = 0.5f;
                    daySlots[i].coins.enabled = true;
                    daySlots[i].coins.alpha = 0.5f;
                    daySlots[i].background.enabled = false;
                    daySlots[i].tick.enabled = false;
                    daySlots[i].coinsLabel.enabled = true;
                    daySlots[i].coinsLabel.alpha = 0.5f;
                    daySlots[i].selection.SetActive(false);

                    // Here the index is the day number itself. For currentDay 5 and later it is at
                    // least 6, past the five entries, so the fallback picks 1000, or 3000 on a day
                    // divisible by 5 such as 10.
                    int reward = rewardsTable.ElementAtOrDefault(currentDay + i + 1);
                    reward = reward != 0 ? reward : ((currentDay + i + 1) % interval != 0 ? defaultReward : specialReward);

                    daySlots[i].coinsLabel.text = "+" + reward.IntToStringCulture();

                }

            }
            else
            {
                // Show CONTINUE text in first slot
                if (swapped)
                {
                    Vector3 topPositionCache = topSlot.transform.position;
                    topSlot.transform.position = bottomSlot.transform.position;
                    bottomSlot.transform.position = topPositionCache;
                    swapped = false;
                }

                // Names the day that completes this cycle, for example day 10 when firstDay is 6.
                string t = Localizer.Get("special_reward_txt");
                t = t.Substitute(new Dictionary<string, string> { { "{DAY}", (firstDay - 1 + interval).ToString() } });
                descriptionLabel.text = t;

                for (int i = 0; i < daySlots.Count; i++)
                {
                    // The left side is the slot's 1-based position in the cycle, and slots below
                    // remain are days already collected. For currentDay 7, slot 0 (day 6) gives 1
                    // < 2 and is ticked, while slot 1 (day 7) gives 2 and shows coins.
                    if ((firstDay + i - 1) % interval + 1 >= remain)
                    {
                        // True for the slot of currentDay (or day 1 when currentDay is 0); that
                        // slot gets the today label, full alpha and the selection.
                        bool todayOrYesterday = (firstDay + i) % interval == remain;

                        string t2 = Localizer.Get("day_daily_bonus_txt");

                        t2 = t2.Substitute(new Dictionary<string, string> { { "{DAY}", (firstDay + i).ToString() } });

                        daySlots[i].day.text = todayOrYesterday ? Localizer.Get("today_daily_bonus_txt") : t2;
                        daySlots[i].day.alpha = todayOrYesterday ? 1.0f : 0.5f;
                        daySlots[i].coins.enabled = true;
                        daySlots[i].coins.alpha = todayOrYesterday ? 1.0f : 0.5f;
                        daySlots[i].background.enabled = false;
                        daySlots[i].tick.enabled = false;
                        daySlots[i].coinsLabel.enabled = true;
                        daySlots[i].coinsLabel.alpha = todayOrYesterday ? 1.0f : 0.5f;
                        daySlots[i].selection.SetActive(todayOrYesterday);

                        // Indexed by day minus one. Day 3 gets rewardsTable[2] = 750; day 7 is
                        // past the table and falls back to 1000, and day 10 to 3000.
                        int reward = rewardsTable.ElementAtOrDefault(firstDay + i - 1);
                        reward = reward != 0 ? reward : ((firstDay + i) % interval != 0 ? defaultReward : specialReward);

                        daySlots[i].coinsLabel.text = "+" + reward.IntToStringCulture();

                    }
                    else
                    {

                        // Collected days hide the coin amount and show the background and tick
                        // instead.
                        string t2 = Localizer.Get("day_daily_bonus_txt");

                        t2 = t2.Substitute(new Dictionary<string, string> { { "{DAY}", (firstDay + i).ToString() } });

                        daySlots[i].day.text = t2;
                        daySlots[i].day.alpha = 1.0f;
                        daySlots[i].coins.enabled = false;
                        daySlots[i].coins.alpha = 1.0f;
                        daySlots[i].background.enabled = true;
                        daySlots[i].tick.enabled = true;
                        daySlots[i].coinsLabel.enabled = false;
                        daySlots[i].coinsLabel.alpha = 1.0f;
                        daySlots[i].selection.SetActive(false);
                    }
                }

                string dayText = Localizer.Get("day_daily_bonus_txt");

                dayText = dayText.Substitute(new Dictionary<string, string> { { "{DAY}", (firstDay - 1 + interval).ToString() } });

                specialDayLabel.text = dayText;
            }

            if (collectButton)
            {
                // Re-enables the collider that the collect handler disables, so a newly shown
                // dialog can be collected again.
                collectButton.GetComponent<Collider>().enabled = true;
                UIEventListener.Get(collectButton).onClick = HandleCollectButtonClickedEvent;
            }
        }

        private void HandleCollectButtonClickedEvent(GameObject go)
        {
            if (collectButton != null)
            {
                // Disabled first so that further clicks, the blocker or Escape cannot collect
                // twice; PerformDefaultAction and HandleEscapeEvent check this collider.
                collectButton.GetComponent<Collider>().enabled = false;
            }

            int remain = currentDay % interval; // Progress till next chest
            bool specialBonusDay = remain == 0 && currentDay != 0; // Do we give special reward?

            if (specialBonusDay)
            {
                chestAnimator.SetBool("Open", true);

                // Play particles now and the sound after 1/2 animation delay
                var animLength = chestAnimator.GetCurrentAnimatorStateInfo(0).length;

                if (chestOpenParticles)
                    chestOpenParticles.Play();

                Coroutine.Create(WaitAndPlaySound(animLength / 2));

                // The reward waits for the animation length plus stayOpenAfterAnimation; for
                // example, a 1.5 s state with the default 2 s gives 3.5 s.
                Coroutine.Create(WaitAndRewardPlayer(animLength + stayOpenAfterAnimation));
            }
            else
            {
                AddReward();
            }
        }

        private IEnumerator WaitAndRewardPlayer(float delay)
        {
            yield return new WaitForSeconds(delay);
            AddReward();
        }

        private IEnumerator WaitAndPlaySound(float delay)
        {
            yield return new WaitForSeconds(delay);
            AudioManager.Play("Gaming-Add Point");
        }

        private void AddReward()
        {
            // Days 0 and 1 both read index 0 (250), and day 5 reads index 4 (3000).
            int reward = rewardsTable.ElementAtOrDefault(Math.Max(currentDay, 1) - 1);
            if (reward == 0)
            {
                // Reached from day 6 on: 1000, or 3000 when the day is divisible by interval.
                reward = currentDay % interval != 0 ? defaultReward : specialReward;
            }

            LocalPlayer.AddCredits(reward, MoneyType.Coin, PlayerDataUpdateReasons.DailyBonus, "GameStart");


            if (onCollect != null)
            {
                onCollect();
            }

            // The reward dialog opens only after this one finishes hiding, using the same amount
            // that was credited.
            Hide(() =>
            {
                DailyLoginRewardDialogue.Instance.Show(reward);
            });

        }

        /// <summary>
        /// Base blocker and close-button clicks end here. They act as a collect click, but only
        /// while the collect collider is still on.
        /// </summary>
        protected override void PerformDefaultAction()
        {
            if (collectButton.GetComponent<Collider>().enabled)
                collectButton.SendMessage("OnClick");
        }

        protected override void HandleEscapeEvent()
        {
            // Escape also collects instead of closing, under the same collider check.
            if (collectButton.GetComponent<Collider>().enabled)
                collectButton.SendMessage("OnClick");
        }

        /// <summary>
        /// Inspector references for one day slot; UpdateData sets its texts, alphas and enabled
        /// states.
        /// </summary>
        [Serializable]
        public struct Day
        {
            public string name;
            public UISprite coins;
            public UISprite background;
            public UISprite tick;
            public UILabel day;
            public UILabel coinsLabel;
            public GameObject selection;
        }

    }

}
