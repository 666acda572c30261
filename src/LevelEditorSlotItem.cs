/*
 * Declares an empty component that adds nothing to its cached base.
 */
using UnityEngine;
using elbeRo.General;

public class LevelEditorSlotItem : CachedMonoBehaviour
{
}
