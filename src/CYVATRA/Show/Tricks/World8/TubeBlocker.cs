/*
 * Empty marker; tube exit rays stop chaining at objects carrying it.
 */
using elbeRo.General;
using UnityEngine;

namespace CYVATRA.Show.Tricks.World8
{
    public sealed class TubeBlocker: CachedMonoBehaviour
    {
    }
}
