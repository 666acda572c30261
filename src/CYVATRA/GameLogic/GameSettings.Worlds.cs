using CYVATRA.World;
using UnityEngine;

namespace CYVATRA.GameLogic
{
    /// <summary>
    /// The world settings, apart so that the other settings don't wait for the world types.
    /// </summary>
    public partial class GameSettings
    {
        [SerializeField] private AbstractWorld defaultWorldFocus;

        /// <summary>
        /// The world the world selection shows first while none was played.
        /// </summary>
        public static AbstractWorld DefaultWorldFocus { get { return Settings.defaultWorldFocus; } }
    }
}
