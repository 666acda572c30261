/*
 * On every enable, when the Audience singleton exists, plays Success through AudioManager by clip
 * name if Satisfaction is at least 50 and Failed otherwise; without an Audience nothing plays. A
 * satisfaction of 50 counts as success and 49 as failure.
 */
using UnityEngine;
using elbeRo.Audio;
using CYVATRA.Events;
using elbeRo.Singleton;

namespace CYVATRA.Show
{
    [RequireComponent (typeof(AudioSource))]
    [AddComponentMenu("CYVATRA/Show/FinishSound")]
    public sealed class FinishSound : elbeRo.General.CachedMonoBehaviour
    {
        #region INTERNAL PROPERTIES

        public AudioClip Success;
        public AudioClip Failed;

        #endregion

        #region MONO BEHAVIOUR

		protected override void OnEnable()
		{
            base.OnEnable();

            if (MonoBehaviourSingleton<Audience>.Instance)
            {

                if (MonoBehaviourSingleton<Audience>.Instance.Satisfaction >= 50)
                {
                    AudioManager.Play(Success.name);
                }
                else
                {
                    AudioManager.Play(Failed.name);
                }

            }
		}

		#endregion
	}
}
