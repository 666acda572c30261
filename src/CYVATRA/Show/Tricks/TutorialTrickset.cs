/*
 * A sealed obstacle trickset for tutorials that always blocks dolphin input, keeps a serialized
 * bonus fish flag, and creates a TutorialTricksetRuntime bound to itself.
 */
using UnityEngine;
using System.IO;

namespace CYVATRA.Show.Tricks
{
    public sealed class TutorialTrickset : ObstacleTrickset
    {
        /// <summary>
        /// Builds the Tutorial/Prefabs/Tricksets folder under Application.dataPath with platform
        /// path separators, as a new string on each read.
        /// </summary>
        public static string GetSavePath
        {
            get
            {
                string path = Path.Combine(Application.dataPath, "Tutorial");
                path = Path.Combine(path, "Prefabs");
                path = Path.Combine(path, "Tricksets");
                return path;
            }
        }

        [SerializeField] private bool spawnBonusFish = true;

        public bool ShouldSpawnBonusFish { get { return this.spawnBonusFish; } private set { this.spawnBonusFish = value; } }

        public override bool IsDolphinInputAllowed { get { return false; } }

        public override AbstractTricksetRuntime GetRuntime() { return new TutorialTricksetRuntime(this); }
    }
}
