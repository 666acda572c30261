/*
 * Counts collisions toward an Objective. The collisions come from this object, or from a separate
 * target object through a CollisionDelegate added in Awake. While the objective is active, they
 * are filtered by cooldown, layer mask and tag list. The colliding object's IPlayerAgent, or else
 * the PlayerAgent stored by a HitBodyObjective on it, is recorded and credited once count reaches
 * zero. After every hit that passes the filters, OnHitBodyObjective is sent with the remaining
 * count.
 */
namespace CYVATRA.Show.Tricks
{
    using elbeRo.Attributes;
    using elbeRo.Audio;
    using elbeRo.General;
    using elbeRo.Physics;
    using UnityEngine;
    using System.Collections.Generic;

    [AddComponentMenu("CYVATRA/Show/Objective/HitBodyObjective")]
    public class HitBodyObjective : CachedMonoBehaviour
    {
        [SerializeField, Tag] List<string> targetTags;
        [SerializeField] LayerMask layerMask = -1;
        [SerializeField] GameObject target;
        [SerializeField] protected Objective objective;
        [SerializeField] float cooldown;

        float nextHitTime;
        public CYVATRA.Game.IPlayerAgent PlayerAgent { get; private set; }
        [SerializeField] int count = 1;

        protected override void Awake()
        {
            base.Awake();

            if(!objective)
            {
                objective = GetComponent<Objective>();
            }
            if (target)
            {
                CollisionDelegate collisionDelegate = target.AddComponent<CollisionDelegate>();
                collisionDelegate.CollisionEnter += OnCollisionEnter;
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (objective && objective.IsActive)
            {
                // The sound plays on every collision while the objective is active, before the
                // cooldown check.
                AudioManager.Play("touchball");
                if (Time.time < nextHitTime)
                {
                    return;
                }

                // The cooldown restarts even when the layer or tag check then fails.
                nextHitTime = Time.time + cooldown;
                if (layerMask.ContainsLayer(collision.gameObject.layer))
                {
                    // An empty tag list accepts every tag.
                    if (targetTags.Count==0 || targetTags.Contains(collision.gameObject.tag))
                    {
                        PlayerAgent = collision.gameObject.GetComponent<CYVATRA.Game.IPlayerAgent>();
                        if(PlayerAgent==null)
                        {
                            // An object that was itself hit by a player passes that player's agent
                            // on.
                            HitBodyObjective hit = collision.gameObject.GetComponent<HitBodyObjective>();
                            if (hit != null)
                                PlayerAgent = hit.PlayerAgent;
                        }
                        // Count keeps falling below zero, and completion needs a known agent.
                        // Example: count 1 and an agent-less hit leave count at 0 with no
                        // completion; the next hit with an agent brings it to -1 and completes.
                        if (--count <= 0 && PlayerAgent!=null)
                        {
                            objective.SetCompleted(PlayerAgent);
                        }
                        SendMessage("OnHitBodyObjective", count, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }
}
