/*
 * Singleton that holds a serialized Trainer reference and exposes it read-only through
 * TrainerInstance; the class holds no other state and runs no logic of its own.
 */
using UnityEngine;
using CYVATRA.UI;
using elbeRo.Singleton;
using elbeRo.Audio;
using elbeRo.EventSystems;
using CYVATRA.Events;
using CYVATRA.Show.Tricks;
using CYVATRA.Game;
using CYVATRA.Level;
using elbeRo.General;
using CYVATRA.Game.Dolphin;
using elbeRo.EventSystems.Events;
using CYVATRA.UI.Menu;

namespace CYVATRA.Show
{
    public class ShowBackgroundTrainer : WeakMonoBehaviourSingleton<ShowBackgroundTrainer>
    {
        [SerializeField]
        Trainer trainerInstance;

        #region INTERNAL PROPERTIES

        public Trainer TrainerInstance
        {
            get { return trainerInstance; }
        }

        #endregion
    }
}
