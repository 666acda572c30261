/*
 * Marks a level editor region with a flag mask, all flags set by default, and lets callers show or
 * hide its optional highlight sprite.
 */
using UnityEngine;
using elbeRo.General;

public class LevelEditorArea : CachedMonoBehaviour {

    [EnumFlagMask]
    [SerializeField]
    LevelEditorAreaFlag areaFlag = ~(LevelEditorAreaFlag)0;

    [SerializeField]
    UISprite highlightArea;

    public LevelEditorAreaFlag AreaFlag { get { return areaFlag; } set { areaFlag = value; } }

    public void ToggleHighlightArea(bool toggle)
    {
        if(highlightArea) highlightArea.enabled = toggle;
    }
}
