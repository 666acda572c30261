/*
 * Manages a crowd of sprite viewers whose visible count follows a satisfaction value from 0 to
 * 100. On start, sprites under the serialized parents get a random atlas cell and mirror, each
 * main-crowd sprite becomes a hidden Viewer, and UpdateCrowd shows the viewers whose list index is
 * below Satisfaction. ChangeAudience adds a bonus, clamps it, and reruns UpdateAudienceState with
 * tweens, which shows or hides only the viewers whose state flips, staggering them and labelling
 * each with a running +n or -n. Running tweens are kept in pendingViewerChange, pause events pause
 * or resume them, and the finish callback runs when a completion leaves that map empty.
 */
namespace CYVATRA.Show
{
    using elbeRo.Audio;
    using elbeRo.EventSystems;
    using elbeRo.EventSystems.Events;
    using elbeRo.General;
    using elbeRo.Pooling;
    using elbeRo.Singleton;
    using CYVATRA.Events;
    using CYVATRA.Level;
    using CYVATRA.Show.Tricks;
    using CYVATRA.UI;
    using CYVATRA.UI.Menu;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Random = UnityEngine.Random;

    [AddComponentMenu("CYVATRA/Show/Audience")]
    public sealed class Audience : WeakMonoBehaviourSingleton<Audience>
    {
        #region Internal Properties

        /// <summary>
        /// Grid size of the audience atlas: each cell is 1/atlasColumnCount wide and
        /// 1/atlasRowCount tall in UV space, so 3 columns by 4 rows gives cells of 0.333 by 0.25.
        /// </summary>
        [SerializeField]
        int atlasRowCount = 4;
        [SerializeField]
        int atlasColumnCount = 3;
        /// <summary>
        /// Duration of each show or hide tween; apearanceDelay is multiplied by how many viewers
        /// changed before, so with the default of 0.1 the fourth change in a pass waits 3 × 0.1 =
        /// 0.3.
        /// </summary>
        [SerializeField]
        float apearanceTime = 0.5f;
        [SerializeField]
        float apearanceDelay = 0.1f;
        [SerializeField]
        UIAudienceCountUp audienceCountUpPrefab;
        [SerializeField]
        GameObject addAudienceEffect;
        [SerializeField]
        GameObject removeAudienceEffect;
        /// <summary>
        /// Starting value, kept only when no current level controller exists at start; viewers
        /// whose index is below it are shown, and it is clamped to 0–100 only in
        /// HandleMessageCompleted.
        /// </summary>
        [SerializeField]
        int satisfaction = 65;
        /// <summary>
        /// Sprites under these parents become Viewers; sprites under randomAudienceParents only get
        /// random looks and are never shown or hidden here.
        /// </summary>
        [SerializeField]
        GameObject[] mainAudienceParents;
        [SerializeField]
        GameObject[] randomAudienceParents;
        /// <summary>
        /// Index order decides which viewers are shown, and Clear re-sorts it by position.
        /// </summary>
        [SerializeField]
        List<Viewer> viewers = new List<Viewer>();

        ELBEROSprite[] mainAudience = new ELBEROSprite[0];
        ELBEROSprite[] randomAudience = new ELBEROSprite[0];
        /// <summary>
        /// Maps a viewer to its running show or hide tween, or to null for an instant change; an
        /// entry is removed when its change completes, so an empty map means no change is pending.
        /// </summary>
        Dictionary<Viewer, GoTween> pendingViewerChange = new Dictionary<Viewer, GoTween>();
        UIAudienceCountUp audienceCountUpInstance;
        /// <summary>
        /// Value before the latest bonus, compared with the new value to choose the order in which
        /// viewers are visited.
        /// </summary>
        int lastSatisfaction = -1;

        #endregion

        #region Interfaces

        public bool Paused { get; set; }
        public bool Initialized { get; private set; }

        public int Satisfaction
        {
            get { return satisfaction; }
            set { this.satisfaction = value; }
        }

        public List<Viewer> Viewers
        {
            get { return viewers; }
        }

        #endregion

        #region MonoBehaviour

        protected override void OnStart()
        {
            base.OnStart();

            // Union adds the found sprites without duplicates, and the true argument includes
            // inactive children.
            foreach (var parent in mainAudienceParents)
                mainAudience = mainAudience.Union(parent.GetComponentsInChildren<ELBEROSprite>(true)).ToArray();
            mainAudience.OrderBy(s => s.name);

            foreach (var parent in randomAudienceParents)
                randomAudience = randomAudience.Union(parent.GetComponentsInChildren<ELBEROSprite>(true)).ToArray();

            Paused = false;
            // Randomizing before the Viewers are built means each Viewer's stored scale already
            // holds the random mirror, so showing it later restores that mirror.
            RandomizeAudience(mainAudience);
            RandomizeAudience(randomAudience);

            // get level data
            if (LevelManager.CurrentLevelController)
            {
                var levelData = LevelManager.CurrentLevelController.Level;
                Satisfaction = levelData != null ? levelData.AudienceSatisfaction : 0;
            }

            foreach (var viewer in mainAudience)
            {
                var v = new Viewer(viewer, viewer.cachedTransform.localScale);
                // Every viewer starts at zero scale and inactive, so the following UpdateCrowd
                // shows exactly the first Satisfaction of them, instantly and silently, because
                // useTween false also turns audio off.
                v.sprite.cachedTransform.localScale = Vector3.zero;
                Viewers.Add(v);
            }

            UpdateCrowd(false, true, null);

            // Listeners hear Initialized only after the crowd is built, and the Initialized
            // property turns true after the event is sent.
            EventSystem.Instance.SendEvent<AudienceEvent>(@event =>
            {
                @event.Type = AudienceEventType.Initialized;
            });

            Initialized = true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventSystem.Instance.AddListener<GamePauseEvent>(HandlePauseGameEvent);
        }

        void OnDisable()
        {
            EventSystem.Instance.RemoveListener<GamePauseEvent>(HandlePauseGameEvent);
        }

        protected override void OnDestroy()
        {
            // Destroys every running tween before the component goes, so none keeps animating the
            // sprites.
            foreach (var vc in pendingViewerChange)
            {
                if (vc.Value != null)
                    vc.Value.destroy();
            }
            pendingViewerChange.Clear();

            if (audienceCountUpInstance)
                ELBEROTools.DestroyImmediate(audienceCountUpInstance.gameObject, false);

            base.OnDestroy();
        }

        #endregion

        #region Internal functions

        /// <summary>
        /// Rebuilds the crowd the same way OnStart does; existing viewers first get their full
        /// stored scale back, so the new random flip is applied on top of that restored scale, and
        /// Union keeps known sprites once while adding new children of the parents.
        /// </summary>
        public void ReInitializeAudience()
        {
            foreach (var v in Viewers)
                v.sprite.cachedTransform.localScale = v.scale;
            Viewers.Clear();
            foreach (var parent in mainAudienceParents)
                mainAudience = mainAudience.Union(parent.GetComponentsInChildren<ELBEROSprite>(true)).ToArray();
            mainAudience.OrderBy(s => s.name);

            foreach (var parent in randomAudienceParents)
                randomAudience = randomAudience.Union(parent.GetComponentsInChildren<ELBEROSprite>(true)).ToArray();

            Paused = false;
            RandomizeAudience(mainAudience);
            RandomizeAudience(randomAudience);

            // get level data
            if (LevelManager.CurrentLevelController)
            {
                var levelData = LevelManager.CurrentLevelController.Level;
                Satisfaction = levelData != null ? levelData.AudienceSatisfaction : 0;
            }

            foreach (var viewer in mainAudience)
            {
                var v = new Viewer(viewer, viewer.cachedTransform.localScale);
                v.sprite.cachedTransform.localScale = Vector3.zero;
                Viewers.Add(v);
            }

            UpdateCrowd(false, true, null);

            EventSystem.Instance.SendEvent<AudienceEvent>(@event =>
            {
                @event.Type = AudienceEventType.Initialized;
            });

            Initialized = true;
        }

        /// <summary>
        /// Sends a Changed event, then applies bonus.bonus through HandleMessageCompleted, which
        /// sends another Changed event after starting the tweens; finishDelegate runs once the
        /// changes it starts complete, or at once if nothing changed.
        /// </summary>
        public void ChangeAudience(AudienceBonusData bonus, System.Action finishDelegate)
        {
            EventSystem.Instance.SendEvent(ObjectPoolManager.CreateObject<AudienceEvent>(e =>
            {
                e.Type = AudienceEventType.Changed;
            }));

            HandleMessageCompleted(bonus.bonus, finishDelegate);
        }
        
        /// <summary>
        /// Reorders the list left to right by world x, with ties broken by y, then hides every
        /// viewer instantly and marks it inactive; Satisfaction is unchanged, so the next
        /// UpdateCrowd shows the first Satisfaction viewers again in that spatial order.
        /// </summary>
        public void Clear()
        {
            Viewers.Sort((a, b) => { int result = a.sprite.cachedTransform.position.x.CompareTo(b.sprite.cachedTransform.position.x); if (result != 0) return result; else return a.sprite.cachedTransform.position.y.CompareTo(b.sprite.cachedTransform.position.y); });

            foreach (var v in Viewers)
            {
                v.sprite.cachedTransform.localScale = Vector3.zero;
                v.active = false;
            }
        }

        /// <summary>
        /// Scales the viewer at index back to its stored scale; an index outside the list does
        /// nothing, not even the callbacks. With tween, Go animates over apearanceTime after delay
        /// with a BackOut ease, and when the tween starts it spawns a pooled effect at the viewer
        /// and plays it with child particle systems before calling onStarted.
        /// </summary>
        public void ShowViewer(int index, bool tween, float delay, System.Action<Viewer> onStarted = null, System.Action<Viewer> onCompleted = null)
        {
            if (index < 0 || index >= Viewers.Count)
                return;

            var viewer = Viewers[index];
            var target = viewer.sprite.cachedTransform;

            if (tween)
            {
                // Storing the tween lets pause events and OnDestroy reach it;
                // CheckFinishedAudienceChange removes it when onCompleted reports back.
                pendingViewerChange[viewer] = Go.to(target, apearanceTime, new GoTweenConfig()
                    .scale(viewer.scale)
                    .setDelay(delay)
                    .setEaseType(GoEaseType.BackOut)
                    .onIterationStart(goTween =>
                    {
                        if (addAudienceEffect)
                        {
                            var go = GameObjectPool.Instantiate(addAudienceEffect, addAudienceEffect.transform.parent, position: target.position);

                            var particleSys = go.GetComponent<ParticleSystem>();
                            particleSys.Play(withChildren: true);
                        }

                        if (onStarted != null)
                            onStarted.Invoke(viewer);
                    })
                    .onComplete(goTween =>
                    {
                        if (onCompleted != null)
                            onCompleted.Invoke(viewer);
                    }));
            }
            else
            {
                // A null entry keeps the bookkeeping uniform, because the caller's onCompleted
                // runs synchronously below and removes it again.
                pendingViewerChange[viewer] = null;

                if (onStarted != null)
                    onStarted.Invoke(viewer);
                target.localScale = viewer.scale;
                if (onCompleted != null)
                    onCompleted.Invoke(viewer);
            }
        }

        /// <summary>
        /// Counterpart of ShowViewer that scales to zero with a BackIn ease and spawns
        /// removeAudienceEffect, with the same index check and callback order.
        /// </summary>
        public void HideViewer(int index, bool tween, float delay, System.Action<Viewer> onStarted = null, System.Action<Viewer> onCompleted = null)
        {
            if (index < 0 || index >= Viewers.Count)
                return;

            var viewer = Viewers[index];
            var target = viewer.sprite.cachedTransform;

            if (tween)
            {
                pendingViewerChange[viewer] = Go.to(target, apearanceTime, new GoTweenConfig()
                    .scale(Vector3.zero)
                    .setDelay(delay)
                    .setEaseType(GoEaseType.BackIn)
                    .onIterationStart(goTween =>
                    {
                        if (removeAudienceEffect)
                        {
                            var go = GameObjectPool.Instantiate(removeAudienceEffect, removeAudienceEffect.transform.parent, position: target.position);

                            var particleSys = go.GetComponent<ParticleSystem>();
                            particleSys.Play(withChildren: true);
                        }

                        if (onStarted != null)
                            onStarted.Invoke(viewer);
                    })
                    .onComplete(goTween =>
                    {
                        if (onCompleted != null)
                            onCompleted.Invoke(viewer);
                    }));
            }
            else
            {
                pendingViewerChange[viewer] = null;

                if (onStarted != null)
                    onStarted.Invoke(viewer);
                target.localScale = Vector3.zero;
                if (onCompleted != null)
                    onCompleted.Invoke(viewer);
            }
        }

        #endregion

        #region Event Handlers

        void HandlePauseGameEvent(GamePauseEvent ev)
        {
            // Null entries come from instant changes and have no tween to pause or resume.
            foreach (var tween in pendingViewerChange)
            {
                if (tween.Value != null)
                    if (ev.Paused)
                        tween.Value.pause();
                    else
                        tween.Value.play();
            }
        }

        #endregion

        #region Internal functions

        /// <summary>
        /// Gives each sprite a random atlas cell and a 50% chance of mirroring on X; integer
        /// Random.Range excludes the maximum, so with 3 columns and 4 rows x is 0, 1/3 or 2/3 and y
        /// is 0, 0.25, 0.5 or 0.75.
        /// </summary>
        void RandomizeAudience(ELBEROSprite[] sprites)
        {
            foreach (var sprite in sprites)
            {
                Rect rect = new Rect(1.0f / atlasColumnCount * Random.Range(0, atlasColumnCount), 1.0f / atlasRowCount * Random.Range(0, atlasRowCount), 1.0f / atlasColumnCount, 1.0f / atlasRowCount);
                sprite.uvs = rect;
                float scale = 1.0f;
                float flip = 1.0f;
                if (Random.Range(0, 2) > 0)
                    flip = -1.0f;
                // The current scale is multiplied, so a repeated call can flip a mirrored sprite
                // back; scale stays 1, so only the flip changes the size.
                sprite.cachedTransform.localScale = new Vector3(sprite.cachedTransform.localScale.x * scale * flip, sprite.cachedTransform.localScale.y * scale, 1.0f);

                sprite.isDirty = true;
            }
        }

        /// <summary>
        /// Picks a random column as UpdateAudienceState does, keeping the sprite's row, then sorts
        /// sprites in a repeating pattern of five: step × 5 is Satisfaction/20, so at 65 it is
        /// 3.25, positions 0–3 of each five keep their pick and position 4 gets x and y shifted by
        /// a full 1.0.
        /// </summary>
        void RandomizeAudienceState(ELBEROSprite[] sprites)
        {
            int count = 0;
            float step = ((float)Satisfaction / (float)100);
            foreach (var sprite in sprites)
            {
                Rect rect = new Rect(1.0f / atlasColumnCount * (atlasColumnCount - Random.Range(Mathf.RoundToInt(atlasColumnCount / 2), atlasColumnCount + 1)), sprite.uvs.y, 1.0f / atlasColumnCount, 1.0f / atlasRowCount);

                bool goodBad = ((count %5) < (step * 5));

                rect.x += goodBad ? 0 : 1.0f;
                rect.y += goodBad ? 0 : 1.0f;
                sprite.uvs = rect;
                sprite.isDirty = true;
                count++;
            }
        }

        /// <summary>
        /// Visits every viewer, rerolling its atlas column but keeping its row, and sets active to
        /// index &lt; Satisfaction. Only viewers whose state flips are animated, each delayed by
        /// apearanceDelay times the changes before it. The increase flag only sets the visiting
        /// order, ascending for a rise and descending for a fall, so changes start at the old
        /// boundary. Example: 65 → 75 shows indices 65–74 with labels +1…+10 and delays 0…0.9,
        /// while 65 → 55 hides 64 down to 55 with labels -1…-10.
        /// </summary>
        void UpdateAudienceState(bool useTween, bool increase, bool playAudio, System.Action finishedDelegate)
        {
            int localChangeCount = 0;
            for (int i = 0; i < Viewers.Count; i++)
            {
                int index = i;
                if (increase == false)
                    index = Viewers.Count - i - 1;

                var viewer = Viewers[index];

                Rect rect = new Rect(viewer.sprite.uvs);
                // Random.Range(cols/2, cols + 1) gives r from cols/2 to cols, and x = (cols −
                // r)/cols; with 3 columns, integer division makes cols/2 equal 1, so r is 1–3 and
                // x is 0, 1/3 or 2/3, while with 4 columns r is 2–4 and the last column is never
                // picked.
                rect.x = 1.0f / atlasColumnCount * (atlasColumnCount - Random.Range(Mathf.RoundToInt(atlasColumnCount / 2), atlasColumnCount + 1));

                viewer.sprite.uvs = rect;
                viewer.sprite.isDirty = true;

                bool active = index < Satisfaction;
                if (viewer.active == true && active == false)
                {
                    // lcc is captured for each viewer, so its label shows its 1-based place in
                    // this pass while localChangeCount keeps growing.
                    int lcc = localChangeCount + 1;
                    HideViewer(index, useTween, apearanceDelay * localChangeCount, v =>
                    {
                        ShowCountDown(v.sprite.transform, lcc);

                        if (playAudio)
                            AudioManager.Play("Gaming-Tricks button");
                    }, v =>
                    {
                        CheckFinishedAudienceChange(viewer, finishedDelegate);
                    });

                    ++localChangeCount;
                }
                else if (viewer.active == false)
                {
                    if (active == true)
                    {
                        int lcc = localChangeCount + 1;
                        ShowViewer(index, useTween, apearanceDelay * localChangeCount, v =>
                        {
                            ShowCountUp(v.sprite.transform, lcc);

                            if (playAudio)
                                AudioManager.Play("Gaming-Tricks button");
                        }, v =>
                        {
                            CheckFinishedAudienceChange(viewer, finishedDelegate);
                        });

                        ++localChangeCount;
                    }
                }
                // Set at once, not when the tween ends, so a following pass compares against the
                // target state.
                viewer.active = active;
            }
            // Calls finishedDelegate here if the map is already empty, as when no viewer changed;
            // with tweens pending, the completion that empties the map calls it instead.
            CheckFinishedAudienceChange(null, finishedDelegate);
        }

        void ShowCountUp(Transform trans, int count)
        {
            ShowCount(trans, "+" + count, Color.green);
        }

        void ShowCountDown(Transform trans, int count)
        {
            ShowCount(trans, "-" + count, Color.red);
        }

        /// <summary>
        /// Creates the floating label lazily, only when a prefab is set and the current HUD exists
        /// and is active, and until then calls show nothing; the single instance is reused,
        /// retargeted to each viewer's transform, and destroyed in OnDestroy.
        /// </summary>
        void ShowCount(Transform trans, string text, Color color)
        {
            if (audienceCountUpInstance == null && audienceCountUpPrefab)
            {
                var hud = AbstractHUDMenu.CurrentHUD;
                if (hud && hud.IsActive)
                {
                    audienceCountUpInstance = GameObject.Instantiate<UIAudienceCountUp>(audienceCountUpPrefab);
                    audienceCountUpInstance.transform.parent = hud.cachedTransform;
                    audienceCountUpInstance.transform.localScale = audienceCountUpPrefab.transform.localScale;
                    audienceCountUpInstance.transform.localPosition = Vector3.zero;
                }
            }

            if (audienceCountUpInstance)
            {
                audienceCountUpInstance.target = trans;
                audienceCountUpInstance.Show(text, color);
            }
        }

        /// <summary>
        /// A null viewer skips the removal and only runs the empty check.
        /// </summary>
        void CheckFinishedAudienceChange(Viewer viewer, System.Action finishedDelegate)
        {
            if (viewer != null)
            {
                if (pendingViewerChange.ContainsKey(viewer))
                    pendingViewerChange.Remove(viewer);
            }

            if (pendingViewerChange.Count == 0 && finishedDelegate != null)
            {
                finishedDelegate();
            }
        }

        public void UpdateCrowd(bool useTween, bool increase, System.Action finishedDelegate)
        {
            // Audio plays only when tweening, so instant updates stay silent.
            UpdateAudienceState(useTween, increase, useTween, finishedDelegate);
        }

        /// <summary>
        /// Adds count to Satisfaction and clamps the result to 0–100; the extra sound plays only
        /// when the crowd was already full and gets a positive bonus. Example: 95 + 10 clamps to
        /// 100, and since 95 ≤ 100 the crowd grows in ascending order, while 10 − 30 clamps to 0
        /// and the crowd shrinks from the top.
        /// </summary>
        void HandleMessageCompleted(int count, System.Action finishedDelegate)
        {
            if (Satisfaction == 100 && count > 0)
            {
                AudioManager.Play("Gaming-Tricks button");
            }

            lastSatisfaction = Satisfaction;

            Satisfaction += count;
            Satisfaction = Mathf.Clamp(Satisfaction, 0, 100);

            UpdateCrowd(true, lastSatisfaction <= Satisfaction, finishedDelegate);

            EventSystem.Instance.SendEvent<AudienceEvent>(@event =>
            {
                @event.Type = AudienceEventType.Changed;
            });
        }

        #endregion

        /// <summary>
        /// The active field is the state set by the last UpdateAudienceState pass; scale is the
        /// full size restored on show, captured after randomization.
        /// </summary>
        public class Viewer
        {
            public bool active;
            public ELBEROSprite sprite;
            public Vector3 scale;

            public Viewer(ELBEROSprite s, Vector3 locaScale)
            {
                scale = locaScale;
                sprite = s;
                active = false;
            }
        }
    }
}
