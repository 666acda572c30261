/*
 * Looks up a FetchObjective on its parent at start. When a collider with the target tag enters
 * this trigger and that component was found, it only writes a debug log.
 */
namespace CYVATRA.Show.Tricks
{
    using elbeRo.General;
    using UnityEngine;
    using elbeRo.Attributes;

    public sealed class FetchThrowBackTrigger : CachedMonoBehaviour
    {
        [SerializeField, Tag] string targetTag = "Player";
        FetchObjective fetchObjective;

        private void Start()
        {
            fetchObjective = gameObject.transform.parent.GetComponent<FetchObjective>();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (fetchObjective && other.CompareTag(targetTag))
            {
                Debug.Log("In OnTriggerEnter");
            }
        }
    }
}
