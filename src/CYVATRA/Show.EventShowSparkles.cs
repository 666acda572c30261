/*
 * As a WeakMonoBehaviourSingleton, holds a serialized list of particle systems and plays each of
 * them in list order when PlaySparkles is called.
 */
using UnityEngine;
using elbeRo.Singleton;
using System.Collections.Generic;
using elbeRo.EventSystems;
using CYVATRA.Events;
using elbeRo.Audio;
using CYVATRA.Level;

namespace CYVATRA
{
    public class EventShowSparkles : WeakMonoBehaviourSingleton<EventShowSparkles>
    {
        [SerializeField]
        List<ParticleSystem> sparkles;
       

        public void PlaySparkles()
        {
            for (int i = 0; i < sparkles.Count; i++)
            {
                sparkles[i].Play();
            }
        }
    }
}
