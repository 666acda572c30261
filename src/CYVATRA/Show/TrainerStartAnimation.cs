/*
 * Plays the configured animation, Idle by default, on the linked trainer every time this component
 * is enabled; OnEnable calls the trainer with no null check, so it must be assigned.
 */
using elbeRo.AssetVerifier.Attributes;
using UnityEngine;

namespace CYVATRA.Show
{
    public class TrainerStartAnimation : elbeRo.General.CachedMonoBehaviour
    {
        [SerializeField]
        [VerifyNotNull]
        private Trainer trainer;
        [SerializeField]
        private TrainerAnimation startAnimation = TrainerAnimation.Idle;

        protected override void OnEnable()
        {
            base.OnEnable();

            trainer.PlayAnimation(startAnimation);
        }
    }
}
