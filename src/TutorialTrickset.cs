/*
 * A trickset that counts as a tutorial rather than an obstacle. Instantiate registers each child
 * Objective in a list, and completed objectives are removed from it. Activate spawns the tutorial
 * prefab under it, and DestroyTricks schedules that prefab's removal with the same delay. When a
 * post-action prefab is set, PerformPostAction spawns it, and a coroutine waits for its PlayMaker
 * state machine to reach the End state before destroying it and calling onComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Extensions;

public sealed class TutorialTrickset : ObstacleTrickset
{
    [SerializeField] public GameObject tutorial;
    [SerializeField] public GameObject postAction;
    private Coroutine onPostActionCompleteCoroutine;

    private GameObject tutorialInstance;
    private GameObject postActionInstance;

    private List<Objective> objectives = new List<Objective>();

    public override bool IsObstacle
    {
        get { return false; }
    }

    public override bool IsTutorial
    {
        get { return true; }
    }

    /// <summary>
    /// Stops a post-action wait that is still running, so it cannot fire onComplete after this
    /// object is gone.
    /// </summary>
    private void OnDestroy()
    {
        if (onPostActionCompleteCoroutine != null)
        {
            onPostActionCompleteCoroutine.KillCoroutine();
            onPostActionCompleteCoroutine = null;
        }
    }

    public override void Instantiate(bool tween)
    {
        base.Instantiate(tween);

        Objective[] objectiveComponents = GetComponentsInChildren<Objective>();
        for (int i = 0, count = objectiveComponents.Length; i < count; ++i)
        {
            Objective objective = objectiveComponents[i];
            objective.onObjectiveCompleted += this.HandleObjectiveObjectiveCompletedEvent;
            this.objectives.Add(objective);
        }
    }

    public override void Activate()
    {
        base.Activate();

        if (tutorial)
        {
            tutorialInstance = Instantiate(tutorial) as GameObject;
            tutorialInstance.transform.parent = cachedTransform;
        }
    }

    private void HandleObjectiveObjectiveCompletedEvent(Objective objective)
    {
        if (this.objectives.Contains(objective))
            this.objectives.Remove(objective);

        if (this.objectives.Count == 0 && this.tutorialInstance)
        {
        }
    }

    public override void DestroyTricks(bool tween, float time)
    {
        if (tutorialInstance)
            tutorialInstance.Destroy(time);
        base.DestroyTricks(tween, time);
    }

    public override bool PerformPostAction(System.Action<object> onComplete, object param)
    {
        if (postAction)
        {
            postActionInstance = Instantiate(postAction) as GameObject;
            postActionInstance.transform.parent = cachedTransform;
            onPostActionCompleteCoroutine = Coroutine.Create(OnPostActionComplete(onComplete, param));
            // Returning true reports that the post action is handled here and that onComplete
            // comes later from the coroutine; without a prefab, the base class decides.
            return true;
        }
        else
        {
            return base.PerformPostAction(onComplete, param);
        }
    }

    private IEnumerator OnPostActionComplete(System.Action<object> onComplete, object param)
    {
        PlayMakerFSM fsm = postActionInstance.GetComponent<PlayMakerFSM>();

        // A post-action prefab without a state machine ends the wait at once; otherwise the state
        // is polled once per frame until its name is End.
        while (fsm != null && fsm.ActiveStateName != "End")
        {
            yield return null;

        }

        // If the instance was destroyed elsewhere during the wait, onComplete is not called.
        if (postActionInstance)
        {
            postActionInstance.Destroy();
            if (onComplete != null)
                onComplete(param);
        }

        onPostActionCompleteCoroutine = null;
    }
}
