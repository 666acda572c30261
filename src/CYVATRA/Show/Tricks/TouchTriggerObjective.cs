using UnityEngine;
using elbeRo.General;
using elbeRo.Attributes;
using CYVATRA.Show;
using CYVATRA.Game.Dolphin;
using elbeRo.Singleton;

namespace CYVATRA.Show.Tricks
{
    /// <summary>
    /// the idea behind this script is, that you have to touch a certain object for a certain time
    /// this means for example surf on a pipe for 10 seconds
    /// </summary>
	[AddComponentMenu("CYVATRA/Show/Objective/TouchTriggerObjective")]
	public sealed class TouchTriggerObjective : CachedMonoBehaviour
    {
        [SerializeField]
        private ObstacleEffectTweenScale tweenScale;

        // how long the object has to be touched until callOnTouch is sent
        [SerializeField]
        private float time;

        [SerializeField, Tag]
        private string targetTag = "Player";

        // method called on first touch
        [SerializeField]
        private string callOnTouchBegin;

        // method called while touch
        [SerializeField]
        private string callOnTouch;

        // where should messages be called?
        [SerializeField]
        private GameObject target;

        private Objective objective;
        private bool finished;
        private float expiredTime;

        void Start()
        {
            if (!target)
            {
                target = gameObject;
            }

            // The Objective must sit on the target, which defaults to this object.
            objective = target.GetComponent<Objective>();
        }

        void OnTriggerEnter(Collider other)
        {
			bool isrightTag = other.CompareTag(this.targetTag);

            if (this.objective && this.objective.IsActive && isrightTag)
            {
                if (target)
                {
                    // Empty or null message names mean no broadcast is sent.
                    if (callOnTouchBegin != null && callOnTouchBegin != string.Empty)
                    {
                        target.BroadcastMessage(callOnTouchBegin, other.gameObject,
                            SendMessageOptions.DontRequireReceiver);
                    }
                }
			}
		}

  
        // ncrunch: no coverage start
        void OnTriggerStay(Collider other)
        {
            // While the scale tween plays, contact time neither counts up nor completes.
            if (tweenScale != null && tweenScale.IsTweening)
            {
                return;
            }
            bool isrightTag = other.CompareTag(this.targetTag);
            if (this.objective && this.objective.IsActive && isrightTag && !this.finished)
            {

                // Time sums across separate contacts and is never reset on exit.
                expiredTime += Time.deltaTime;
                if (expiredTime >= time)
                {
                    // finished is never reset, so callOnTouch fires at most once per instance.
                    finished = true;
                    if (target)
                    {
                        if (callOnTouch != null && callOnTouch != string.Empty)
                        {
                            target.BroadcastMessage(callOnTouch, other.gameObject, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Invoked only by name, for example as callOnTouch, since nothing here calls it.
        /// </summary>
        private void OnTouchTriggerFinished()
        {
            objective.SetCompleted(Dolphin.Instance);
        }
    }
	// ncrunch: no coverage end
}
