/*
 * Empty marker component that FetchObjective finds in order to aim its throw.
 */
namespace CYVATRA.Show.Tricks
{
    using elbeRo.General;
    using UnityEngine;

    public class FetchTarget : CachedMonoBehaviour
    {
    }
}
