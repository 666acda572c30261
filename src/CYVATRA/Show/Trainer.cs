/*
 * Drives a character's Animator from enum values and switches its skinned meshes on or off. Each
 * serialized mapping pairs an enum value with an Animator parameter name. PlayAnimation fires the
 * trigger of the first mapping for the requested value, and a value with no mapping does nothing.
 * The Animator is fetched lazily on first use, but the look-at component is fetched in Awake, so
 * before Awake runs Target returns null and setting it has no effect.
 */
using System;
using System.Collections.Generic;
using elbeRo.Attributes;
using elbeRo.Extensions;
using UnityEngine;

namespace CYVATRA.Show {
    [AddComponentMenu("CYVATRA/Show/Trainer")]
    public class Trainer : elbeRo.General.CachedMonoBehaviour {
        [Serializable]
        public class AnimationMapping {
            public TrainerAnimation animation;
            public string parameter;

            /// <summary>
            /// -1 marks the hash as not yet computed; once computed it is reused, so a later change
            /// to parameter is not picked up.
            /// </summary>
            private int hash = -1;
            public int Hash {
                get {
                    if (hash == -1) {
                        hash = Animator.StringToHash(parameter);
                    }

                    return hash;
                }
            }
        }

        public GameObject Target {
            get {
                if (lookAtObject) {
                    return lookAtObject.target;
                }
                
                return null;
            }
            set {
                if (lookAtObject) {
                    lookAtObject.target = value;
                }
            }
        }

        public Animator CachedAnimator {
            get {
                if (cachedAnimator == null) {
                    cachedAnimator = GetComponent<Animator>();
                }
                return cachedAnimator;
            }
        }

        [SerializeField]
        [HideInInspector]
        private List<AnimationMapping> animationMappings;

        private Animator cachedAnimator;
        private LookAtObject lookAtObject;

        protected override void Awake () {
            base.Awake();
            lookAtObject = GetComponent<LookAtObject>();
        }
        
        public void PlayAnimation (TrainerAnimation animation) {
            // When several mappings share one enum value, the earliest in the list wins.
            AnimationMapping mapping = animationMappings.FindFirstOrDefault(m => m.animation == animation);
            if (mapping != null) {
                CachedAnimator.SetTrigger(mapping.Hash);
            }
        }

        public void Wave () {
            PlayAnimation(TrainerAnimation.Wave);
        }

        public void Hide () {
            // Only the renderers' enabled flag changes, so the Animator and any colliders keep
            // running while hidden.
            gameObject.ForEachComponent<SkinnedMeshRenderer>(r => r.enabled = false);
        }

        public void Show () {
            gameObject.ForEachComponent<SkinnedMeshRenderer>(r => r.enabled = true);
        }
    }
}
