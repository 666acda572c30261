/*
 * Empty marker; a tube path meeting a closer one stops there.
 */
using UnityEngine;

namespace CYVATRA.Tricks.World8
{
    public sealed class TubeBlocker : CachedMonoBehaviour
    {

    }
}
