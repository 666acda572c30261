using System;
using System.Collections;
using System.Collections.Generic;
using CYVATRA.Game.Dolphin;
using CYVATRA.Platform.IAP;
using CYVATRA.Score;
using CYVATRA.Shop;
using CYVATRA.Show;
using CYVATRA.Show.Tricks;
using UnityEngine;
using elbeRo;
using elbeRo.EventSystems;
using elbeRo.General;
using elbeRo.Singleton;

namespace CYVATRA.Level
{
    /// <summary>
    /// Abstract Level controller.
    /// </summary>
    public abstract class PlayableLevelController : ILevelController<PlayableLevelData>, IDisposable
    {
        /// <summary>
        /// Occurs when finished trickset.
        /// </summary>
        public event Action OnFinishedTrickset;

        /// <summary>
        /// Occurs when trickset started.
        /// </summary>
        public event Action OnTricksetStarted;

        /// <summary>
        /// Gets or sets the current show runtime.
        /// </summary>
        public virtual ShowRuntime CurrentShowRuntime
        {
            get; set;
        }

        /// <summary>
        /// Gets the current level.
        /// </summary>
        public virtual PlayableLevelData Level
        {
            get; private set;
        }

        /// <summary>
        /// The GameObject of the arena.
        /// </summary>
        private GameObject arenaInstance;

        /// <summary>
        /// Abstract result generator.
        /// </summary>
        public abstract PlayableLevelResult GetLevelResult();

        /// <summary>
        /// Gets a value indicating whether this instance can retry the level.
        /// </summary>
        public virtual bool CanRetryLevel 
		{ 
			get 
			{
				return Level.CanRetry && !ShopManager.CurrentTryOutCostume;
			} 
		}

        /// <summary>
        /// Gets the index of the current trickset.
        /// </summary>
        public int CurrentTricksetIndex
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether the current trickset has finished.
        /// </summary>
        /// <value><c>true</c> if the current trickset is finished; otherwise, <c>false</c>.</value>
        public virtual bool CurrentTricksetFinished
        {
            get
            {
                return CurrentTricksetRuntime.IsFinished;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a next trickset.
        /// </summary>
        /// <value><c>true</c> if this instance has next trickset; otherwise, <c>false</c>.</value>
        public virtual bool HasNextTrickset 
		{ 
			get 
			{ 
				// With index -1 before the first spawn, any non-empty trickset list reports a next
				// trickset.
				return CurrentTricksetIndex + 1 < Level.Tricksets.Count; 
			} 
		}

        /// <summary>
        /// Gets the current trickset.
        /// </summary>
        public AbstractTrickset CurrentTrickset
        {
            get; private set;
        }

        /// <summary>
        /// Gets the current trickset runtime.
        /// </summary>
        public AbstractTricksetRuntime CurrentTricksetRuntime
        {
            get; private set;
        }

        /// <summary>
        /// Gets or calculates the maximum amount of combos.
        /// </summary>
        public virtual int MaxComboAmount
        {
            get
            {
                int result = int.MaxValue;
                if(CurrentShowRuntime && CurrentShowRuntime.ShowSettingsInstance)
                {
                    ShowSettings settings = CurrentShowRuntime.ShowSettingsInstance;
                    // A negative setting means unlimited and maps to int.MaxValue; without show
                    // settings the limit is also unlimited.
                    result = settings.MaxComboCount >= 0 ? settings.MaxComboCount : int.MaxValue;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or calculates the maximum combo score.
        /// </summary>
        public virtual int MaxComboScore
        {
            get
            {
                int result = int.MaxValue;
                if(CurrentShowRuntime && CurrentShowRuntime.ShowSettingsInstance)
                {
                    ShowSettings settings = CurrentShowRuntime.ShowSettingsInstance;
                    // Same rule as the combo count: negative or missing settings give
                    // int.MaxValue.
                    result = settings.MaxComboScore >= 0 ? settings.MaxComboScore : int.MaxValue;
                }
                return result;
            }
        }

        /// <summary>
        /// Cancels the level.
        /// </summary>
        public virtual void CancelLevel()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="level">The level.</param>
        public PlayableLevelController(PlayableLevelData level)
        {
            Level = level;
			
            // -1 marks that no trickset has been spawned yet, so SpawnNextTrickset starts at index
            // 0.
            CurrentTricksetIndex = -1;
        }

        /// <summary>
        /// Gets a value indicating whether or not the camera should be controllable by input.
        /// </summary>
        public virtual bool AllowTrickCameraControls
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Starts the show runtime.
        /// </summary>
        public virtual void StartShowRuntime()
        {
            CurrentShowRuntime = ShowRuntimeManager.StartShow(ShowDatabase.GetShow(Level), this);
        }

        /// <summary>
        /// Spawns the trickset.
        /// </summary>
        /// <param name="index">The index of the trick.</param>
        /// <param name="tween">Tween the trick.</param>
        /// <param name="onComplete">On complete callback.</param>
        public void SpawnTrickset(int index, bool tween, Action<AbstractTrickset> onComplete = null)
        {
            CurrentTricksetIndex = index;
            // Runs as a coroutine because placing the dolphin may take several frames before the
            // trickset can appear.
            elbeRo.General.Coroutine.Create(PrepareNextTrickset((success) => 
                             {
									if(success)
									{
										// Reached only after PrepareNextTrickset confirmed the
										// index is below the trickset count.
										CurrentTrickset = GetNextTrickset();
										CurrentTricksetRuntime = CurrentTrickset.GetRuntime();
										// When the runtime is null, onComplete is never called on
										// this path, unlike the overload that takes a trickset.
										if (CurrentTricksetRuntime != null)
										{
											CurrentTricksetRuntime.Instantiate(tween, () =>
											{
												CurrentTricksetRuntime.Activate(Level.AudienceTimeBonus);
												if (OnTricksetStarted != null)
												{
													OnTricksetStarted.Invoke();

												}

												Debug.Log("Starting " + CurrentTrickset.name);

                                                if (onComplete != null)
                                                {
                                                    onComplete.Invoke(CurrentTrickset);
                                                }
                                            });
										}
									}
									else if (onComplete != null)
									{
										onComplete.Invoke(null);
									}
                                 }), true);
        }

        /// <summary>
        /// Spawns the trickset.
        /// </summary>
        /// <param name="trickset">The trickset.</param>
        /// <param name="tween">Tween.</param>
        /// <param name="onComplete">On complete.</param>
        public void SpawnTrickset(AbstractTrickset trickset, bool tween, Action<AbstractTrickset> onComplete = null)
        {
            CurrentTrickset = trickset;
            CurrentTricksetRuntime = CurrentTrickset.GetRuntime();
            if (CurrentTricksetRuntime != null)
            {
                CurrentTricksetRuntime.Instantiate(tween, () =>
                                                   {
                                                       // Level is checked here because this overload may be
                                                       // called after Dispose has cleared it.
                                                       CurrentTricksetRuntime.Activate(Level ? Level.AudienceTimeBonus : 0);
                                                       if (OnTricksetStarted != null)
                                                       {
                                                           OnTricksetStarted.Invoke();
                                                       }
                                                       if (onComplete != null)
                                                       {
                                                           onComplete.Invoke(CurrentTrickset);
                                                       }
                                                   });
            }
            else if (onComplete != null)
            {
                onComplete.Invoke(null);
            }
        }

        /// <summary>
        /// Get nex trickset.
        /// </summary>
        protected virtual AbstractTrickset GetNextTrickset()
        {
            return Level.Tricksets[CurrentTricksetIndex]; 
        }

        /// <summary>
        /// Preapers the next trickset.
        /// </summary>
        /// <returns>The prepare next trickset.</returns>
        /// <param name="onComplete">On complete.</param>
        protected virtual IEnumerator PrepareNextTrickset(Action<bool> onComplete)
        {
            bool success = false;
            // Only the upper bound is checked; the index must already be zero or more.
            if (Level.Tricksets.Count > CurrentTricksetIndex)
            {
                AbstractTrickset nextTrickset = Level.Tricksets[CurrentTricksetIndex];
                if(nextTrickset.ShouldPlaceDolphin)
                {
                    CYVATRA.Game.Dolphin.Dolphin dolphin = MonoBehaviourSingleton<CYVATRA.Game.Dolphin.Dolphin>.Instance;
                    Rigidbody dolphinRigid = dolphin.GetComponent<Rigidbody>();
                    Vector3 difference = nextTrickset.PlaceDolphinPosition - dolphin.cachedTransform.position;
                    // 16 is a squared distance, so the dolphin counts as placed within 4 units of
                    // the target.
                    bool targetReached = difference.sqrMagnitude < 16f;
                    while(!targetReached)
                    {
                        difference = nextTrickset.PlaceDolphinPosition - dolphin.cachedTransform.position;
                        // The pull grows with distance; an offset of (8, 0, 0) adds an
                        // acceleration of 8 units per second squared toward the target each frame.
                        dolphinRigid.AddForce(difference, ForceMode.Acceleration);
                        yield return null;
                        // Uses the offset measured before the frame's physics step, so the loop
                        // may run one frame longer than needed.
                        targetReached = difference.sqrMagnitude < 16f;
                    }
                }
                success = true;
            }
            if(onComplete != null)
            {
                onComplete.Invoke(success);
            }
        }

        /// <summary>
        /// Spawns the next trickset.
        /// </summary>
        /// <param name="tween">If set to <c>true</c> tween.</param>
        /// <param name="onComplete">On complete.</param>
        public void SpawnNextTrickset(bool tween, Action<AbstractTrickset> onComplete = null)
        {
            // Increments first, so from the initial -1 the first call spawns trickset 0.
            SpawnTrickset(++CurrentTricksetIndex, tween, onComplete);
        }

        /// <summary>
        /// Clears the trickset.
        /// </summary>
        /// <param name="tween">If set to <c>true</c> tween.</param>
        /// <param name="time">Time.</param>
        public virtual void ClearTrickset(bool tween, float time)
        {
            if (CurrentTricksetRuntime != null)
            {
                CurrentTricksetRuntime.DestroyTricks(tween, time);
            }
        }

        /// <summary>
        /// Finished the trickset.
        /// </summary>
        public virtual void FinishedTrickset()
        {
            if (OnFinishedTrickset != null)
            {
                OnFinishedTrickset.Invoke();
            }                                            
        }

        /// <summary>
        /// Implicit bool operator.
        /// </summary>
        public static implicit operator bool(PlayableLevelController obj)
        {
            // Controllers are plain C# objects, so truthiness is only a null check, letting them
            // be tested like Unity objects.
            return !object.ReferenceEquals(obj, null);
        }

        /// <summary>
        /// True operator.
        /// </summary>
        public static bool operator true(PlayableLevelController obj)
        {
            return !object.ReferenceEquals(obj, null);
        }

        /// <summary>
        /// False operator.
        /// </summary>
        public static bool operator false(PlayableLevelController obj)
        {
            return object.ReferenceEquals(obj, null);
        }

        /// <summary>
        /// Disposes the trickset runtime and resets the controller.
        /// </summary>
        public virtual void Dispose()
        {
            if (CurrentTricksetRuntime != null)
            {
              CurrentTricksetRuntime.Dispose();
            }
            CurrentTrickset = null;
            CurrentTricksetRuntime = null;
            // After disposal Level is null, so members that read Level must not be used again.
            Level = null;
            CurrentTricksetIndex = -1;
        }

        /// <summary>
        /// Spawns the arena.
        /// </summary>
        public void SpawnArena()
        {
            arenaInstance = MonoBehaviour.Instantiate(Level.ArenaPrefab);
        }
    }

    /// <summary>
    /// Abstract level.
    /// </summary>
    public abstract class PlayableLevelData : AbstractLevelData
    {
        /// <summary>
        /// Gets the level scene.
        /// </summary>
        public abstract string Scene
        {
            get;
        }

        /// <summary>
        /// Gets the arena prefab.
        /// </summary>
        public abstract GameObject ArenaPrefab
        {
            get;
        }

        /// <summary>
        /// Gets the background music.
        /// </summary>
        public abstract elbeRo.Audio.AudioObject BackgroundMusic
        {
            get;
        }

        /// <summary>
        /// Gets the type of the show.
        /// </summary>
        public abstract ShowType ShowType
        {
            get;
        }

        /// <summary>
        /// Gets or sets the tricksets.
        /// </summary>
        public abstract List<AbstractTrickset> Tricksets
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the number of stars the player achieved in this level.
        /// </summary>
        public abstract int WonStars 
        { 
            get; set; 
        }


        /// <summary>
        /// Gets the controller prefab.
        /// </summary>
        public abstract PlayableLevelController GetController();

        /// <summary>
        /// Gets a value indicating whether this instance can be retried.
        /// </summary>
        public virtual bool CanRetry
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// If ads are allowed in this level
        /// </summary>
        public virtual bool AllowAds
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is the last level in the world.
        /// </summary>
        /// <value><c>true</c> if this instance is last level; otherwise, <c>false</c>.</value>
        public virtual bool IsLastLevel 
		{ 
			get 
			{ 
				return true; 
			} 
		}

        /// <summary>
        /// Gets the audience time bonus for this level.
        /// </summary>
        /// <value>The audience time bonus.</value>
        public virtual float AudienceTimeBonus
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// If the audience satisfaction has to be reached this amount or above it the level will show the psinjata achieved flag.
        /// </summary>
        public virtual int AudienceSatisfaction
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// <b>True</b> if this level can be selected by a quest for early unlock, <b>false</b> otherwise.
        /// </summary>
        public virtual bool IsEligibleForQuests
        {
            get
            {
                return false;
            }
        }
    }
}
