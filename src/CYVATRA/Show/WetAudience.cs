/*
 * Shows a splash reaction on the audience sprites. PlayWetEffect rolls, for each child sprite,
 * whether it becomes wet. The odds depend on the trick type. It may also start a delayed particle
 * burst on the left or right emitter, and it plays a sound. LateUpdate then rewrites the UV rect
 * of each wet sprite from one second after the call until happyTimeOut, and then clears the splash
 * state. The sprites and values arrays run in parallel and are built in OnAwake, so PlayWetEffect
 * must not run before it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

namespace CYVATRA.Show {
    [AddComponentMenu("CYVATRA/Show/WetAudience")]
    public sealed class WetAudience : elbeRo.Singleton.WeakMonoBehaviourSingleton<WetAudience> {
        /// <summary>
        /// Seconds after PlayWetEffect at which the splash ends; the UV swap runs only while the
        /// elapsed time is between 1 and this value.
        /// </summary>
        [SerializeField, FormerlySerializedAs("HappyTimeOut")]
        private float happyTimeOut = 3;
        [SerializeField]
        private int atlasRowCount = 4;
        [SerializeField]
        private int atlasColumnCount = 3;
        [SerializeField]
        private GameObject wetEffect;
        [SerializeField]
        private GameObject wetEffectLeft;

        /// <summary>
        /// Elapsed seconds since the splash began; a second PlayWetEffect during a splash does not
        /// reset it.
        /// </summary>
        private float currentTime;
        private bool isSplashing;
        private ELBEROSprite[] sprites;
        /// <summary>
        /// One flag per entry of sprites, same index: 1 marks a wet sprite, 0 a dry one.
        /// </summary>
        private int[] values;
        private Tricks.TrickType splashType;

		protected override void OnAwake() {
            base.OnAwake();
            // Passing true also collects inactive children, so hidden sprites get a flag slot too.
            sprites = GetComponentsInChildren<ELBEROSprite>(true);
            values = new int[sprites.Length];
        }

        private void LateUpdate() {
            if(isSplashing) {
                currentTime += Time.deltaTime;
                // The strict bounds leave the first second and the moment of timeout without a UV
                // change.
                if(currentTime > 1 && currentTime < happyTimeOut) {
                    for(var i = 0; i < sprites.Length; i++) {
                        if(values[i] > 0) {
                            var sprite = sprites[i];
                            // Copies the current rect, then keeps its y; x is fixed at 0.667 and
                            // does not follow atlasColumnCount, while width and height follow the
                            // atlas counts (with 3 columns and 4 rows, width 0.333 and height
                            // 0.25).
                            var rect = new Rect(sprite.uvs);
                            rect.x = 0.667f;
                            rect.width = 1.00f / atlasColumnCount;
                            rect.height = 1.00f / atlasRowCount;
                            sprite.uvs = rect;
                            // Marks the sprite so the new uvs are applied.
                            sprite.isDirty = true;
                        }
                    }
                }
                else if(currentTime >= happyTimeOut) {
                    isSplashing = false;
                    currentTime = 0;
                }
            }
        }

        public void PlayWetEffect(Tricks.TrickType s) {
            splashType = s;
            isSplashing = true;
            // Chance in percent that a sprite turns wet: 1 by default, and 100 for both splashes
            // and Kiss, so those always wet every sprite.
            var probability = 1;
            switch(splashType) {
                case Tricks.TrickType.SplashLeft:
                case Tricks.TrickType.SplashRight:
                case Tricks.TrickType.Kiss:
                    probability = 100;
                    break;
            }

            // Only the two splash types start particles; Kiss wets sprites without any emitter.
            if(splashType == Tricks.TrickType.SplashRight) {
				elbeRo.General.Coroutine.Create(PlayWetEffectInternal());
            } else if(splashType == Tricks.TrickType.SplashLeft) {
                elbeRo.General.Coroutine.Create(PlayWetEffectInternal(true));
            }

            for(var i = 0; i < sprites.Length; i++) {
                // Random.Range with ints excludes the upper bound, so rnd is 0 to 99. With
                // probability 1 only a roll of 0 passes, about a 1 percent chance.
                var rnd = UnityEngine.Random.Range(0, 100);
                if(rnd < probability) {// Poczatkowe zabezpieczenie aby fish splash zawsze widzial zmoczona suknie lub broda 
                    values[i] = 1;
                } else {
                    values[i] = 0;
                }
            }

            elbeRo.Audio.AudioManager.Play("success", (Transform)null);
        }

        /// <summary>
        /// Waits half a second, bursts the chosen emitter at emission rate 500, and stops it four
        /// seconds later.
        /// </summary>
        private IEnumerator PlayWetEffectInternal(bool left = false) {
            yield return new WaitForSeconds(0.5f);
            // When left is requested but wetEffectLeft is unset, the else branch falls back to the
            // right emitter wetEffect.
            if(left && wetEffectLeft != null) {
                wetEffectLeft.transform.GetComponent<ParticleSystem>().emissionRate = 500;
                wetEffectLeft.transform.GetComponent<ParticleSystem>().Play();
            } else if(wetEffect != null) {
                wetEffect.transform.GetComponent<ParticleSystem>().emissionRate = 500;
                wetEffect.transform.GetComponent<ParticleSystem>().Play();
            }
            yield return new WaitForSeconds(4);
            if(left && wetEffectLeft != null) {
                wetEffectLeft.transform.GetComponent<ParticleSystem>().Stop();
            } else if(wetEffect != null) {
                wetEffect.transform.GetComponent<ParticleSystem>().Stop();
            }
        }
    }
}
