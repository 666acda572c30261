/*
 * When OnBananaCaught is called, hides the banana object and plays each catch particle system.
 * Both fields must be assigned, and an empty array plays nothing.
 */
using elbeRo.Attributes;
using elbeRo.Extensions;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
    public sealed class BananaCatchGMG : elbeRo.General.CachedMonoBehaviour
    {
        [SerializeField]
        private GameObject bananaObject;
        [SerializeField]
        private ParticleSystem[] bananaCatchParticleSystems;

        public void OnBananaCaught () 
        {
            bananaObject.SetActive(false);
            for (int i = 0; i < bananaCatchParticleSystems.Length; i++) {
                bananaCatchParticleSystems[i].Play();
            }
        }
    }
}
