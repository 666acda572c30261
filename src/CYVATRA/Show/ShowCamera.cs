/*
 * Plays the camera's AudioSource only while the followed target is below a height of 50, and keeps
 * it silent while the game is paused or the sfx category is muted or at zero volume. The target is
 * the FollowPan's target, or the camera itself when FollowPan has none. Awake also turns the
 * FlareLayer off at quality level 0 and on at any other level.
 */
using CYVATRA.Game;
using elbeRo.Singleton;
using elbeRo.Audio;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using UnityEngine;

namespace CYVATRA.Show
{
    [AddComponentMenu("CYVATRA/Show/ShowCamera")]
    public sealed class ShowCamera : elbeRo.General.CachedMonoBehaviour
    {
        private FollowPan pan;
        private AudioSource cachedAudioSource;

        protected override void Awake()
        {
            base.Awake();

            pan = GetComponent<FollowPan>();
            cachedAudioSource = GetComponent<AudioSource>();

			FlareLayer f = gameObject.GetComponent<FlareLayer>();
			if(f)
			{
				int quality = (int)QualitySettings.GetQualityLevel();
				f.enabled = quality == 0 ? false : true;
			}

            if (AudioManager.GetIsMuted(AudioManager.sfxCategoryId) || AudioManager.GetVolume(AudioManager.sfxCategoryId, true) <= 0)
                cachedAudioSource.Pause();
        }

        private void OnStart()
        {
            // Copies the sfx category volume onto the source, then applies the same mute check as
            // Awake.
            cachedAudioSource.volume = AudioManager.GetVolume(AudioManager.sfxCategoryId, true);

            if (AudioManager.GetIsMuted(AudioManager.sfxCategoryId) || AudioManager.GetVolume(AudioManager.sfxCategoryId, true) <= 0)
                cachedAudioSource.Pause();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            AbstractSingleton<EventSystem>.Instance.AddListener<GamePauseEvent>(HandleGamePauseEvent);
        }

        private void OnDisable()
        {
            AbstractSingleton<EventSystem>.Instance.RemoveListener<GamePauseEvent>(HandleGamePauseEvent);
        }

        void HandleGamePauseEvent(GamePauseEvent ev)
        {
            OnPause(ev.Paused);
        }

        /// <summary>
        /// Resuming plays only when the target is below 50; the mute check is left to the next
        /// LateUpdate.
        /// </summary>
        void OnPause(bool pause)
        {
            if (pause)
            {
                cachedAudioSource.Pause();
            } else
            {
                Transform target = !pan.Target ? cachedTransform : pan.Target;
                if (target.position.y < 50 && !cachedAudioSource.isPlaying)
                {
                    cachedAudioSource.Play();
                }
            }
        }
        
        /// <summary>
        /// The height test runs first and the mute test last, so muted sfx always wins: a target at
        /// y = 30 with muted sfx is started and paused again in the same frame, and a target at y =
        /// 50 or above is paused.
        /// </summary>
        void LateUpdate()
        {
            if (!CYVATRAGame.Paused)
            {
#region Camera ahh
                Transform target = !pan.Target ? cachedTransform : pan.Target;


                if (target.position.y < 50 && !cachedAudioSource.isPlaying)
                {
                    cachedAudioSource.Play();
                }
                else if (target.position.y >= 50 && cachedAudioSource.isPlaying)
                {
                    cachedAudioSource.Pause();
                }
#endregion
                if (AudioManager.GetIsMuted(AudioManager.sfxCategoryId) || AudioManager.GetVolume(AudioManager.sfxCategoryId, true) <= 0)
                    cachedAudioSource.Pause();
            }
        }
    }
}
