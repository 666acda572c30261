/*
 * Ghost dolphin that replays a recorded run next to the local player. It is reachable as a weak
 * singleton and as an IPlayerAgent, so collision code can treat it like a player. Awake caches its
 * components. Initialize applies the ghost's costume and equipment and readies the controls.
 * Trigger contacts with a player agent bounce one of the two, depending on how the ghost's speed
 * stat compares with the player's costume speed.
 */
using UnityEngine;
using CYVATRA.Game.Dolphin;
using CYVATRA.Game;
using CYVATRA.UI;
using elbeRo.Singleton;
using elbeRo.Pooling;
using CYVATRA.Physics;

namespace CYVATRA.Multiplayer
{
    [AddComponentMenu("CYVATRA/Multiplayer/Ghost")]
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(Buoyancy))]
    [RequireComponent(typeof(DolphinCostume))]
    [RequireComponent(typeof(GhostControls))]
    [RequireComponent(typeof(DolphinBend))]
    [RequireComponent(typeof(DolphinBendController))]
    public class Ghost : WeakMonoBehaviourSingleton<Ghost>, IPlayerAgent
    {
        #region Public Variables

        /// <summary>
        /// Effect prefab spawned from the pool at the position of a collected object.
        /// </summary>
        public GameObject collectEffect;

        #endregion

        #region Properties

        /// <summary>
        /// This is read from GhostManager on every access, so it always reflects the current ghost
        /// data instead of a copy stored here.
        /// </summary>
        public PlayerData Player { get { return GhostManager.CurrentGhostPlayerData; } }

        public GhostSpawner Spawner { get; private set; }

        public Buoyancy Buoyancy { get; private set; }

        public GhostControls Controls { get; private set; }

        public DolphinCostume Costume { get; set; }

        public DolphinBend Bend { get; private set; }

        public DolphinBendController BendController { get; private set; }

        public Rigidbody CachedRigidbody { get; private set; }

        public GameObject CachedGameObject { get { return cachedGameObject; } }

        public Transform CachedTransform { get { return cachedTransform; } }

        IPlayerControls IPlayerAgent.Controls { get { return Controls; } }

        IPlayerSpawner IPlayerAgent.Spawner { get { return Spawner; } }

        #endregion

        #region Unity Methods

        protected override void OnAwake()
        {
            base.OnAwake();
            Buoyancy    = GetComponent<Buoyancy>();
            Controls    = GetComponent<GhostControls>();
            // The bend components are also searched in children, so they may sit on a child of the
            // ghost's root.
            Bend        = GetComponentInChildren<DolphinBend>();
            BendController = GetComponentInChildren<DolphinBendController>();
            CachedRigidbody = GetComponent<Rigidbody>();
            // GhostSpawner is not among the required components, and Initialize calls into it, so
            // it must be added to the ghost separately.
            Spawner     = GetComponent<GhostSpawner>();
        }

        void OnTriggerEnter(Collider other)
        {
            if (Utilities.Settings.GhostCollision)
            {
                IPlayerAgent player = other.GetComponentInParent<IPlayerAgent>();
                if (player != null)
                {
                    // Unit direction from the player to the ghost; the player is pushed along its
                    // negative, the ghost along it.
                    Vector3 dir = (cachedTransform.position - player.CachedTransform.position).normalized;
                    // For example, a ghost speed of 0.8 against a player speed of 0.5 gives 0.3,
                    // so the player is pushed away. Equal stats give 0, so the ghost bounces
                    // instead.
                    float speed = GhostManager.CurrentGhostData.Speed - player.Player.PlayerCostume.Speed;
                    if (speed > 0)
                    {
                        player.Controls.Bounce(-dir * Utilities.Settings.BounceForce);
                    }
                    else
                    {
                        Controls.Bounce(dir * Utilities.Settings.BounceForce);
                    }
                    Debug.Log(string.Format("{0} (Speed: {1}) bounced into {2} (Speed: {3})", name, GhostManager.CurrentGhostData.Speed, player.CachedGameObject.name, player.Player.PlayerCostume.Speed));
                }
            }
        }

        #endregion

        #region Public Methods

        public void Initialize(GhostData ghostData)
        {
            // The costume and equipment come from the ghost data, while the controls read their
            // speed stats from GhostManager's current ghost data.
            Spawner.SetCostume(ghostData.CostumeId, ghostData.Equip);
            Controls.Initialize();
        }

        #endregion

        #region Private Methods

        private void OnCollected(GameObject go)
        {
            GameObject collectObj = GameObjectPool.Instantiate(collectEffect);
            collectObj.transform.position = go.transform.position;
        }

        /// <summary>
        /// Plays or pauses every tween targeting this transform, including the return-to-path tween
        /// that GhostControls starts after a bounce.
        /// </summary>
        public void ToggleAllTweens(bool play)
        {
            var tweens = Go.tweensWithTarget(cachedTransform);
            for (int i = 0; i < tweens.Count; i++)
            {
                if (play)
                    tweens[i].play();
                else
                    tweens[i].pause();
            }
        }

        #endregion
    }
}
