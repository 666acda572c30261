/*
 * Singleton registry of all MovieBar instances, which add and remove themselves. The static
 * FadeIn, FadeOut, Show and Hide forward to each registered bar. For a fade with a callback it
 * keeps, per callback, a set of bars still moving, and calls the callback once that set empties,
 * so the caller hears once after the last bar finishes. isFadedIn records the direction of the
 * latest finished fade.
 */
namespace CYVATRA.UI
{
    using elbeRo.Singleton;
    using System;
    using System.Collections.Generic;

    using UnityEngine;

    public class MovieBars : AbstractSingleton<MovieBars>
    {
        private bool isFadedIn;
        private List<MovieBar> bars = new List<MovieBar>();
        /// <summary>
        /// Keyed by delegate, so equal delegates (same method and target) share one set, and
        /// overlapping fades with the same callback merge their waiting bars.
        /// </summary>
        private Dictionary<Action, HashSet<MovieBar>> pendingFadeOut = new Dictionary<Action, HashSet<MovieBar>>();
        private Dictionary<Action, HashSet<MovieBar>> pendingFadeIn = new Dictionary<Action, HashSet<MovieBar>>();

        public static void FadeIn(bool full = false, Action onFinishedFadeIn = null)
        {
            Instance.FadeInInternal(full, onFinishedFadeIn);
        }

        private void FadeInInternal(bool full, Action onFinishedFadeIn)
        {
            foreach (MovieBar bar in this.bars)
            {
                if (onFinishedFadeIn != null)
                {
                    // Each bar is added before its FadeIn call, and FadeIn never reports back at
                    // once (tween or next frame), so the set holds every bar before the first
                    // removal.
                    if (!this.pendingFadeIn.ContainsKey(onFinishedFadeIn))
                    {
                        this.pendingFadeIn[onFinishedFadeIn] = new HashSet<MovieBar>();
                    }
                    this.pendingFadeIn[onFinishedFadeIn].Add(bar);
                }
                bar.FadeIn(full, new Action<MovieBar, object>(this.OnFinishedFadeIn), onFinishedFadeIn);
            }
        }

        private void OnFinishedFadeIn(MovieBar bar, object param)
        {
            Action callback = (Action) param;
            if ((callback != null) && this.pendingFadeIn.ContainsKey(callback))
            {
                if (this.pendingFadeIn[callback].Contains(bar))
                {
                    this.pendingFadeIn[callback].Remove(bar);
                }
                // Example: with two bars the first finisher leaves a count of 1 and the second
                // leaves 0, which calls the callback.
                if (this.pendingFadeIn[callback].Count == 0)
                {
                    callback();
                }
            }
            // Set on each bar's completion, whether or not a callback was given.
            this.isFadedIn = true;
        }

        public static void FadeOut(Action onFinishedFadeOut = null)
        {
            Instance.FadeOutInternal(onFinishedFadeOut);
        }

        private void FadeOutInternal(Action onFinishedFadeOut)
        {
            bool waiting = false;
            foreach (MovieBar bar in this.bars)
            {
                // Only visible bars are waited for, because a bar already at its origin never
                // reports back; hidden bars still get the FadeOut call.
                if ((onFinishedFadeOut != null) && bar.IsVisible)
                {
                    waiting = true;
                    if (!this.pendingFadeOut.ContainsKey(onFinishedFadeOut))
                    {
                        this.pendingFadeOut[onFinishedFadeOut] = new HashSet<MovieBar>();
                    }
                    this.pendingFadeOut[onFinishedFadeOut].Add(bar);
                }
                bar.FadeOut(new Action<MovieBar, object>(this.OnFinishedFadeOut), onFinishedFadeOut);
            }
            // When no bar was waited for, the callback runs at once, before this method returns,
            // and isFadedIn is cleared; if all bars are hidden, for example, it runs right away.
            if ((onFinishedFadeOut != null) && !waiting && (!this.pendingFadeOut.ContainsKey(onFinishedFadeOut) || (this.pendingFadeOut[onFinishedFadeOut].Count == 0)))
            {
                this.isFadedIn = false;
                onFinishedFadeOut();
            }
        }

        /// <summary>
        /// Mirrors OnFinishedFadeIn for fade out; bars that are not shown start no tween and are
        /// not waited for.
        /// </summary>
        private void OnFinishedFadeOut(MovieBar bar, object param)
        {
            Action callback = (Action) param;
            if ((callback != null) && this.pendingFadeOut.ContainsKey(callback))
            {
                if (this.pendingFadeOut[callback].Contains(bar))
                {
                    this.pendingFadeOut[callback].Remove(bar);
                }
                if (this.pendingFadeOut[callback].Count == 0)
                {
                    callback();
                }
            }
            // Cleared on each bar's completion, whether or not a callback was given.
            this.isFadedIn = false;
        }

        public static void Hide()
        {
            Instance.HideInternal();
        }

        private void HideInternal()
        {
            foreach (MovieBar bar in this.bars)
            {
                bar.Hide();
            }
        }

        private void OnFinishedHide(MovieBar bar)
        {
        }

        internal static void Add(MovieBar bar)
        {
            Instance.AddInternal(bar);
        }

        private void AddInternal(MovieBar bar)
        {
            // Duplicate adds are ignored, so each bar gets one call per fade.
            if (!this.bars.Contains(bar))
            {
                this.bars.Add(bar);
            }
        }

        internal static void Remove(MovieBar bar)
        {
            Instance.RemoveInternal(bar);
        }

        private void RemoveInternal(MovieBar bar)
        {
            if (this.bars.Contains(bar))
            {
                this.bars.Remove(bar);
            }
        }

        public static void Show(bool full = false)
        {
            Instance.ShowInternal(full);
        }

        private void ShowInternal(bool full)
        {
            foreach (MovieBar bar in this.bars)
            {
                bar.Show(full);
            }
        }

        /// <summary>
        /// Instance property, unlike the static members, so it is read through Instance.
        /// </summary>
        public bool IsFadedIn =>
            this.isFadedIn;

        public static bool AreVisible
        {
            get
            {
                // Starts true, so with no registered bars AreVisible is true; &= makes every bar
                // count.
                bool allVisible = true;
                for (int i = 0; i < Instance.bars.Count; i++)
                {
                    allVisible &= Instance.bars[i].IsVisible;
                }
                return allVisible;
            }
        }
    }
}
