/*
 * Objective subclass that adds nothing except its own component menu entry.
 */
namespace CYVATRA.Show.Tricks
{
    using UnityEngine;

    [AddComponentMenu("CYVATRA/Show/Objective/GestureObjective")]
    public sealed class GestureObjective : Objective
    {
    }
}
