/*
 * One block in a vertical column of ice blocks that the player smashes one at a time. Each block
 * learns its neighbours from trigger contact with blocks above or below it. The first player hit
 * builds an IceBlockStack from the topmost linked block. Each later hit while the objective is
 * active spawns effects, plays a sound and removes the block from the stack. The stack then
 * renumbers the remaining blocks and gives each a new height through updatePosition. Update glides
 * each block to that height after a short delay, and the hit block completes its objective and
 * destroys itself.
 */
using CYVATRA.Game;
using CYVATRA.Game.Dolphin;
using UnityEngine;
using elbeRo.Audio;

namespace CYVATRA.Show.Tricks
{
    [RequireComponent(typeof(Objective))]
    public sealed class IceBlockObstacle : elbeRo.General.CachedMonoBehaviour
    {
        #region stack links

        /// <summary>
        /// This is the shared stack, assigned to every block by the IceBlockStack constructor.
        /// </summary>
        [System.NonSerialized]
        public IceBlockStack stack;
        /// <summary>
        /// This is a signed offset from the anchor block: 0 for the anchor, positive above it,
        /// negative below it.
        /// </summary>
        [System.NonSerialized]
        public int blockId;
        /// <summary>
        /// The block links are set from trigger contacts; if several blocks touch, only the most
        /// recent one above or below is kept.
        /// </summary>
        [System.NonSerialized]
        public IceBlockObstacle upperBlock;
        [System.NonSerialized]
        public IceBlockObstacle lowerBlock;
        #endregion stack links

        #region serialized fields

        /// <summary>
        /// A block counts as the anchor when its world y is within 1.25 units of this value.
        /// </summary>
        [SerializeField]
        private float anchor = 50;
        [SerializeField]
        private GameObject[] particleEffects;
        [SerializeField]
        private AudioObject audioObject;

        #endregion

        #region private fields
        private float lerpTargetTime;
        private float lerpTimePassed;
        private bool isLerping;
        private Vector3 currentPosition;
        private Vector3 targetPosition;
        private Objective objective;
        private ObstacleEffectTweenScale tweenEffect;
        /// <summary>
        /// Starting at 0.5 makes Update wait half a second after spawn before any lerp can run.
        /// </summary>
        private float delay = 0.5f;

        #endregion

        /// <summary>
        /// With the anchor at 50, any y from 48.75 to 51.25 counts as the anchor.
        /// </summary>
        public bool IsAnchor
        {
            get
            {
                if (transform.position.y >= anchor - 1.25f && transform.position.y <= anchor+1.25f)
                {
                    return true;
                }
                return false;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            objective = GetComponent<Objective>();
            tweenEffect = GetComponent<ObstacleEffectTweenScale>();
        }
        /// <summary>
        /// If the spawn scale tween is still running, making the rigidbody kinematic waits until
        /// the tween completes.
        /// </summary>
        void Start()
        {
            if (tweenEffect && tweenEffect.IsTweening)
            {
                tweenEffect.OnTweenComplete += setupRigidBody;
            }
            else
            {
                setupRigidBody();
            }

        }

        private void setupRigidBody()
        {
            if (tweenEffect)
            {
                // Unsubscribing here makes the handler run at most once.
                tweenEffect.OnTweenComplete -= setupRigidBody;
            }
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.isKinematic = true;   //enable kinematic on every block
            }


        }
        void OnTriggerEnter(Collider other)
        {
            if (other != null)
            {
                if (other.gameObject.GetComponent<IceBlockObstacle>() != null)
                {
                    // The 0.1 margin keeps a block at the same height from being linked as a
                    // neighbour.
                    if (other.transform.position.y < transform.position.y - 0.1f) //find lowerBlock
                    {
                        lowerBlock = other.gameObject.GetComponent<IceBlockObstacle>();
                    }
                    if (other.transform.position.y > transform.position.y + 0.1f) //find upperBlock
                    {
                        upperBlock = other.gameObject.GetComponent<IceBlockObstacle>();
                    }
                }

            }

            // Contacts with anything but the player only update the neighbour links.
            if (!other.gameObject.CompareTag("Player")) return;

            // The stack is built lazily. InitStack leaves it null for a block with no neighbours,
            // so a lone block skips every stack update.
            if (stack == null)   //create the stack on the first hit by the player
            {
                InitStack();
            }

            // The stack is still built on a hit while the objective is inactive, but nothing else
            // happens.
            if (!objective.IsActive)
                return;

            if (particleEffects.Length > 0)
                for (int i = 0; i < particleEffects.Length; i++)
                {
                    Instantiate(particleEffects[i], transform.position, transform.rotation);
                }

            if (audioObject)  //added sound effect to destruction
                elbeRo.Audio.AudioManager.Play(audioObject);


            if (stack != null)   //update stack if block was hit
            {
                // Renumbering must come before UpdateBlocks, because each new height is computed
                // from the updated blockId.
                stack.removeBlock(blockId);
                stack.UpdateBlocks();
            }

            // A block is destroyed only if its objective is not already completed. The objective
            // is completed only when the collider carries an IPlayerAgent.
            if (!objective.IsCompleted)
            {
                IPlayerAgent player = other.gameObject.GetComponent<IPlayerAgent>();
                if (player != null)
                {
                    objective.SetCompleted(player);
                }

                Destroy(cachedGameObject);
            }
        }

        void Update()
        {
            if (!CYVATRAGame.Paused)
            {
                // The delay counts down on every unpaused frame, even when idle. updatePosition
                // restarts it only when no lerp is in progress.
                delay -= Time.deltaTime;
                if (delay > 0)
                {
                    return;
                }
                if (isLerping)                   //lerps the blocks downwards until they reach a certain position
                {
                    lerpTimePassed += Time.deltaTime;
                    // SmoothStep eases the fraction, e.g. a 1.5 s lerp that is 0.75 s in gives a
                    // fraction of 0.5 and lands halfway.
                    transform.position = Vector3.Lerp(currentPosition, targetPosition, Mathf.SmoothStep(0, 1, lerpTimePassed / (lerpTargetTime)));
                    if (lerpTimePassed >= lerpTargetTime)
                    {
                        // Snapping to the target removes any overshoot left by the last frame's
                        // time step.
                        transform.position = targetPosition;
                        lerpTimePassed = 0;
                        isLerping = false;
                    }
                }

            }
        }

        void InitStack()               //create the stack starting from the topmost block
        {
            if (upperBlock == null && lowerBlock == null)
            {
                return;
            }
            // The walk goes up the upperBlock links, because the IceBlockStack constructor
            // collects blocks downward from the top via lowerBlock.
            IceBlockObstacle uppest = this;
            while (uppest.upperBlock != null)                   //find upper block
            {
                uppest = uppest.upperBlock;
            }

            stack = new IceBlockStack(uppest);
        }

        public void updatePosition(Vector3 targetPosition)
        {
            currentPosition = transform.position;

            // Blocks at or below y 50 take 1.5 s to settle and higher blocks take 0.5 s.
            if (currentPosition.y <= 50)
            {
                lerpTargetTime = 1.5f;
            }
            else
            {
                lerpTargetTime = 0.5f;
            }
            this.targetPosition = targetPosition;
            // Retargeting during a lerp keeps going without a new pause; a new half-second delay
            // applies only to a block that is at rest.
            if (!isLerping)                    //add a delay if a new block was removed
            {
                delay = 0.5f;
            }
            isLerping = true;


        }
    }
}
