namespace CYVATRA.Show.Tricks
{
    using elbeRo.General;
    using CYVATRA.Game;
    using CYVATRA.Game.Dolphin;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Collects the barrels standing on the platform once the objective is active.
    /// The objective is completed when all barrels are destroyed.
    /// </summary>
    [AddComponentMenu("CYVATRA/Show/Objective/BarrelIsland")]
    public sealed class BarrelIsland : Objective
    {
        /// <summary>
        /// Platform collider, used to find barrels
        /// </summary>
        [SerializeField]
        private Collider platformCollider;

        /// <summary>
        /// List of barrels that should all be destroyed to complete this objective
        /// </summary>
        private List<Barrel> barrels = new List<Barrel>();
    #region Public

        /// @copydoc CYVATRA::Show::Tricks::Objective::Start()
        private IEnumerator Start()
        {
            // Wait in here until showtime is actually ACTIVE
            while (!IsActive)
                yield return 0;

            // The cast radius is half the platform's half-width, so only barrels near the centre
            // line above the platform are found; barrels outside that column are never tracked.
            RaycastHit[] hits = Physics.SphereCastAll(new Ray(this.cachedTransform.position, Vector3.up), (platformCollider.bounds.extents.x / 2));
            foreach (RaycastHit hit in hits)
            {
                Barrel barrel = hit.collider.gameObject.GetComponent<Barrel>();
                if (barrel)
                    AddBarrel(barrel);
            }
        }

        /// <summary>
        /// Add a barrel to Show list
        /// </summary>
        /// <param name="barrel"></param>
        public void AddBarrel(Barrel barrel)
        {
            // Duplicates are ignored, so a barrel hit by several casts or added again is counted
            // once.
            if (!barrels.Contains(barrel))
            {
                barrels.Add(barrel);
                // Reparenting makes the barrel move with the platform from here on.
                barrel.transform.parent = this.transform;
                barrel.WasAddedToPlatform(this);
            }
        }

        /// <summary>
        /// remove a barrel from the Show list. Assumes the given barrel IS destroyed
        /// </summary>
        /// <param name="barrel"></param>
        public void RemoveBarrel(Barrel barrel, GameObject collidingObject = null)
        {
            barrels.Remove(barrel);

            // Completion needs both an empty list and a colliding object that carries an
            // IPlayerAgent; removing the last barrel without one leaves the objective incomplete.
            if (barrels.Count == 0 && collidingObject != null)
            {
                IPlayerAgent iPlayerAgent = collidingObject.GetComponent<IPlayerAgent>();
                if (iPlayerAgent != null)
                    this.SetCompleted(iPlayerAgent);
            }
        }
    #endregion
    }
}
