/*
 * Passes player contact on to the parent IceTube in this trigger's direction. While the parent's
 * scale tween runs, contacts are ignored.
 */
using UnityEngine;
using CYVATRA.Show.Tricks;

public sealed class IceTubeTrigger : MonoBehaviour 
{
    [SerializeField]
    bool playForward = true;
    ObstacleEffectTweenScale tweenScale;

    public void Awake()
    {
        tweenScale = GetComponentInParent<ObstacleEffectTweenScale>();
    }

    private void OnTriggerEnter(Collider col)
    {
        if (tweenScale && tweenScale.IsTweening)
            return;

        if (col != null && col.CompareTag("Player"))
        {
            GetComponentInParent<IceTube>().animatePlayer(playForward);
        }
    }

}
