/*
 * Moves a target object's transform along a list of points with a Go tween when its state is
 * entered, and keeps IsFinished false until the tween's onComplete callback fires.
 */
using UnityEngine;
using elbeRo.StateMachine;
using elbeRo.StateMachine.Parameters;
using System.Collections.Generic;

namespace CYVATRA.Shared.Actions
{
    [AddComponentMenu("CYVATRA/Shared/Move Object")]
    public class MoveObject : AbstractBlockingAction, ISharedAction
    {
        [SerializeField]
        private GameObjectParameter targetObject;
        [SerializeField]
        private FloatParameter tweenTime;
        [SerializeField]
        private GoLookAtType lookAtTarget;
        [SerializeField]
        private List<Vector3> targetPath;

        #region Public

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            // With no object or an empty path nothing moves, and IsFinished is left as it was
            // after the base entry.
            if (targetObject.Value && targetPath.Count > 0)
            {
                IsFinished = false;

                // Two or more points build a spline that the object follows, turned as
                // lookAtTarget sets; a single point becomes a plain position tween.
                if (targetPath.Count > 1)
                {
                    var spline = new GoSpline(targetPath, false);

                    Go.to(targetObject.Value.transform, tweenTime.Value, new GoTweenConfig()
                        .positionPath(spline, false, lookAtTarget)
                        .onComplete(t => IsFinished = true)
                    );
                }
                else
                {
                    var position = targetPath[0];

                    Go.to(targetObject.Value.transform, tweenTime.Value, new GoTweenConfig()
                        .position(position, false)
                        .onComplete(t => IsFinished = true)
                    );
                }
            }
        }

        #endregion
    }
}
