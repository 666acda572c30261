/*
 * Builds placement elements for a bowling platform trick: the platform at the given position comes
 * first in the list, followed by pinAmount pin elements placed at pinOffsets relative to it.
 */
using UnityEngine;
using CYVATRA.Show.Tricks;
using LevelEditorTrickMetaData = CYVATRA.LevelEditor.Tricks.TrickData;
using System.Collections.Generic;

public class LevelEditorBowlingPlatformTrickMetaData : LevelEditorTrickMetaData
{
    [SerializeField]
    private GameObject pinPrefab;

    [SerializeField]
    private List<Vector3> pinOffsets;

    [SerializeField]
    private int pinAmount = 3;

    public override List<TricksetElement> GetElements(Vector3 position)
    {
        var newElements = new List<TricksetElement>();

        var platform = new TricksetElement();
        platform.Prefab = trickPrefab;
        platform.Scale = trickScale;
        platform.Position = position;

        newElements.Add(platform);

        // add the offset to position
        for (int i = 0; i < pinAmount; i++)
        {
            var pin = new TricksetElement();
            // pinOffsets needs at least pinAmount entries, since pin i reads entry i.
            pin.Position = position + pinOffsets[i];
            pin.Prefab = pinPrefab;

            newElements.Add(pin);
        }

        return newElements;
    }
}
