namespace CYVATRA.Show.Tricks
{
    using elbeRo.General;
    using elbeRo.Localization;
    using elbeRo.Pooling;
    using CYVATRA.Game;
    using CYVATRA.Game.Dolphin;
    using CYVATRA.Score;
    using UnityEngine;

    /// <summary>
    /// The bonus fish spawned by <see cref="BonusFishSpawn"/>
    /// </summary>
    [AddComponentMenu("CYVATRA/Show/BonusFish")]
    public sealed class BonusFish : Collectible, IReset
    {
        /// <summary>
        /// Value in seconds before the fish is returned to pool
        /// </summary>
        [SerializeField]
        private float autoDestruct = 6f;

        /// <summary>
        /// Boolean value if the fish should auto destruct
        /// </summary>
        [SerializeField]
        private bool doAutodestruct = true;

        /// <summary>
        /// Value in points that should be given when eaten
        /// </summary>
        [SerializeField]
        private int score = 100;

        [SerializeField]
        private string description = "Fish";

        /// <summary>
        /// used to count down the time
        /// </summary>
        private float time;

        #region Properties

        /// <summary>
        /// Control the automatic destruction of the fish
        /// </summary>
        public bool DoAutodestruct
        {
            get
            {
                return this.doAutodestruct;
            }
            set
            {
                this.doAutodestruct = value;
            }
        }

        #endregion Properties

        #region Virtual Methods

        protected override void OnEnable()
        {
            // The timer is reset before base.OnEnable so a pooled fish starts with a full lifetime
            // each time it is enabled.
            this.time = this.autoDestruct;
            base.OnEnable();
            // The collider starts disabled so a freshly spawned fish cannot be eaten in the same
            // moment it appears.
            this.GetComponent<Collider>().enabled = false;
        }

        protected override void OnCollected(GameObject other)
        {
            base.OnCollected(other);

            // Points are added only when the collector has an IPlayerAgent; the bonus object is
            // still taken from the pool either way.
            ScoreBonus scoreBonus = ObjectPoolManager.CreateObject<ScoreBonus>(null);
            scoreBonus.Description = Localizer.Get(this.description);
            scoreBonus.Points = this.score;
            scoreBonus.ShowMessage = true;
            scoreBonus.UseMultiplier = true;
            scoreBonus.ShowComboAchievement = false;

            IPlayerAgent player = other.GetComponent<IPlayerAgent>();
            if (player != null)
            {
                ScoreManager.AddScore(scoreBonus, player.Player);
            }

            // The spawner counts the catch before the fish is returned to the pool.
            BonusFishSpawn.OnCollected(this);

            GameObjectPool.ReturnToPool(this.cachedGameObject);

            // Play eat fish sound
            DolphinCostume dolphinCostume = other.GetComponentInChildren<DolphinCostume>();
            if (dolphinCostume)
                dolphinCostume.PlayAudio(DolphinAudio.EatFish);
        }

        #endregion Virtual Methods

        #region Mono Behaviour

        private void Start()
        {
            // Gives each fish a random roll around its forward axis so a group does not look
            // identical.
            this.cachedTransform.Rotate(Vector3.forward, Random.rotation.eulerAngles.z);
        }

        private void Update()
        {
            // While paused neither the lifetime nor the collider delay advances.
            if (!CYVATRAGame.Paused)
            {
                this.time -= Time.deltaTime;

                // Enable collider
                if (this.time <= this.autoDestruct - 0.5f)
                {
                    this.GetComponent<Collider>().enabled = true;
                }

                // A fish is also removed once it drops below y = 0, unless auto-destruct is turned
                // off as for static fish.
                if (this.DoAutodestruct && (this.time <= 0 || this.cachedTransform.position.y < 0f))
                {
                    this.Die();
                }
            }
        }

        #endregion Mono Behaviour

        #region IReset Members

        public void DoReset()
        {
            this.time = this.autoDestruct;
        }

        #endregion IReset Members

        #region IPoolable Members

        /// <summary>
        /// Kill the gameObject when time is below or equal to zero
        /// </summary>
        private void Die()
        {
            GameObjectPool.ReturnToPool(this.cachedGameObject);
        }

        /// <summary>
        /// Return to initial state.
        /// </summary>
        private void OnReturnedToPool()
        {
            this.time = this.autoDestruct;
            // Reset here because static spawns turn auto-destruct off and the pooled object is
            // reused.
            this.DoAutodestruct = true;
        }

        #endregion IPoolable Members
    }
}
