/*
 * Scales a set of Unity particle systems. InitializeParticleSystems wraps each system in a
 * ParticleSystemSettings, keeps the wrapper in a list, and multiplies the system's
 * emission-over-distance and start size by the serialized factors. Update then calls
 * EnableEmission on every tracked system each frame. ResetParticleSystems writes the stored values
 * back, clears the particles and empties the list, so Initialize must run before the other two
 * have anything to act on.
 */
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Extensions;
using elbeRo.General;

namespace CYVATRA.Physics {
    public class ParticleSystemScaler : CachedMonoBehaviour {

        /// <summary>
        /// Filled by InitializeParticleSystems and emptied by ResetParticleSystems; it is null
        /// until the first initialize, so both Update and reset check it first.
        /// </summary>
        private List<ParticleSystemSettings> originalParticleSettings;
        [SerializeField] private float particleSystemEmissionRate = 3; // rate emission of particles.
        [SerializeField] private float particleSystemSizeMultiplier = 0.2f; // the particle's size area.
      
        //------------------------------------------------------
        /// <summary>
        /// Untiy's Update() method called every frame per time.
        /// </summary>
        //------------------------------------------------------
        protected virtual void Update() {
            if (originalParticleSettings != null && originalParticleSettings.Count > 0) {
                for (int i = 0; i < originalParticleSettings.Count; ++i) {
                    ParticleSystemSettings particleSettings = originalParticleSettings [i];
                    UpdateParticleSystem (particleSettings);
                }
            }
        }

        /// <summary>
        /// Replaces any previous list; particleSystems must not be null, and an empty list leaves
        /// nothing tracked.
        /// </summary>
        public void InitializeParticleSystems(List<ParticleSystem> particleSystems) {
            originalParticleSettings = new List<ParticleSystemSettings> ();
            for (int i = 0; i < particleSystems.Count; ++i) {
                ParticleSystem system = particleSystems [i];
                ParticleSystemSettings settings = new ParticleSystemSettings (system);
                originalParticleSettings.Add (settings);
                ModifyParticleSystem (settings);
            }
        }

        public void ResetParticleSystems() {
            if (originalParticleSettings != null) {
                for (int i = 0; i < originalParticleSettings.Count; ++i) {
                    ParticleSystemSettings settings = originalParticleSettings [i];
                    ResetParticleSystem (settings);
                }
                // Clearing stops Update from touching systems that were reset.
                originalParticleSettings.Clear ();
            }
        }

        private void ResetParticleSystem(ParticleSystemSettings settings) {
            ParticleSystem.EmissionModule emission = settings.psys.emission;
            ParticleSystem.MainModule module = settings.psys.main;
            emission.rateOverDistanceMultiplier = settings.rateOverDistanceMultiplier;
            module.scalingMode = settings.scalingMode;
            module.startSizeMultiplier = settings.startSizeMultiplier;
            settings.psys.Clear ();
        }

        private void ModifyParticleSystem(ParticleSystemSettings settings) {
            ParticleSystem.EmissionModule emission = settings.psys.emission;
            ParticleSystem.MainModule module = settings.psys.main;
            // The module structs write through to the particle system, so assigning here changes
            // it; with the default factors, a stored multiplier of 2 becomes 6, and a stored start
            // size multiplier of 1 becomes 0.2.
            emission.rateOverDistanceMultiplier = settings.rateOverDistanceMultiplier * particleSystemEmissionRate;
            module.scalingMode = ParticleSystemScalingMode.Hierarchy;
            module.startSizeMultiplier = settings.startSizeMultiplier * particleSystemSizeMultiplier;
            settings.psys.EnableEmission (true);
        }

        private void UpdateParticleSystem(ParticleSystemSettings settings) {
            settings.psys.EnableEmission (true);
        }

    }

}
