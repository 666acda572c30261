/*
 * Declares what a player agent exposes: player data, its cached object, transform and rigidbody,
 * buoyancy, and the dolphin bend with its controller. Its controls can turn input and rotation
 * updates on or off, give a look rotation and apply a bounce force. Its spawner reports the
 * current costume item and the costume instance.
 */
using CYVATRA.Game.Costumes;
using CYVATRA.Game.Dolphin;
using CYVATRA.Physics;
using UnityEngine;

namespace CYVATRA.Game
{
    public interface IPlayerAgent
    {
        PlayerData Player { get; }
        GameObject CachedGameObject { get; }
        Transform CachedTransform { get; }
        Rigidbody CachedRigidbody { get; }
        Buoyancy Buoyancy { get; }
        DolphinBend Bend { get; }
        DolphinBendController BendController { get; }
        IPlayerControls Controls { get; }
        IPlayerSpawner Spawner { get; }
    }

    public interface IPlayerControls
    {
        Quaternion LookRotation { get; }
        bool UpdateRotation { get; set; }
        bool InputEnabled { get; set; }

        void Bounce(Vector3 force);
    }

    public interface IPlayerSpawner
    {
        CostumeItem CurrentCostume { get; }
        DolphinCostume CostumeInstance { get; }
    }
}
