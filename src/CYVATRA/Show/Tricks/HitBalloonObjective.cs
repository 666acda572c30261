/*
 * Counts hits on a balloon while the sibling Objective is active. Each trigger entry outside the
 * cooldown by an object carrying an IPlayerAgent lowers count. At zero it plays a pop sound,
 * spawns the pooled explosion, completes the objective for that agent and destroys the balloon.
 * After every counted hit, OnHitBodyObjective is sent with the remaining count.
 */
namespace CYVATRA.Show.Tricks
{
    using elbeRo.Attributes;
    using elbeRo.Audio;
    using elbeRo.General;
    using elbeRo.Pooling;
    using UnityEngine;

    [RequireComponent(typeof(Objective))]
    [AddComponentMenu("CYVATRA/Show/Objective/HitBalloonObjective")]
    public sealed class HitBalloonObjective : CachedMonoBehaviour
    {
        [SerializeField, Tag] string targetTag = "Player";
        [SerializeField] LayerMask layerMask = -1;
        [SerializeField] float cooldown;
        [SerializeField] GameObject ExplosionEffect;
        [SerializeField] int count = 1;

        float nextHitTime;
        Objective objective;

        protected override void Awake()
        {
            base.Awake();
            this.objective = GetComponent<Objective>();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (objective && objective.IsActive)
            {
                if (Time.time < nextHitTime)
                {
                    return;
                }
                // Any entry restarts the cooldown, even one without a player. Example: cooldown
                // 0.5 and an entry at 3.0 ignore all entries before 3.5.
                nextHitTime = Time.time + cooldown;

                CYVATRA.Game.IPlayerAgent playerAgent = other.gameObject.GetComponent<CYVATRA.Game.IPlayerAgent>();
                if (playerAgent != null)
                {
                    if (--count <= 0)
                    {
                        AudioManager.Play("balloon_pop");
                        GameObjectPool.Instantiate(ExplosionEffect, null, base.transform.position);
                        objective.SetCompleted(playerAgent);
                        Destroy(gameObject);
                    }
                    SendMessage("OnHitBodyObjective", count, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
