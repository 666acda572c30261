/*
 * Builds the placement elements for a barrel island trick: first the island itself at the given
 * position, then barrelAmount barrel elements, each moved from that position by its own entry in
 * barrelOffsets and given the shared barrel prefab and scale.
 */
using UnityEngine;
using CYVATRA.Show.Tricks;
using LevelEditorTrickMetaData = CYVATRA.LevelEditor.Tricks.TrickData;
using System.Collections.Generic;

using DictionaryString = System.Collections.Generic.Dictionary<string, string>;
using DictionaryStringList = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>;
using TricksetsList = System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>>;


public class LevelEditorBarrelIslandTrickMetaData : LevelEditorTrickMetaData
{
    [SerializeField]
    private GameObject barrelPrefab;

    [SerializeField]
    private Vector3 barrelScale;

    [SerializeField]
    private List<Vector3> barrelOffsets;

    [SerializeField]
    private int barrelAmount = 3;

    public override List<TricksetElement> GetElements(Vector3 position)
    {
        var newElements = new List<TricksetElement>();

        var newIsland = new TricksetElement();
        newIsland.Prefab = trickPrefab;
        newIsland.Scale = trickScale;
        newIsland.Position = position;

        newElements.Add(newIsland);

        for (int i = 0; i < barrelAmount; i++)
        {
            var barrelElement = new TricksetElement();
            barrelElement.Prefab = barrelPrefab;
            barrelElement.Scale = barrelScale;
            // For example, island position (5, 0, 0) with offset (1, 2, 0) places that barrel at
            // (6, 2, 0).
            barrelElement.Position = position + barrelOffsets[i];

            newElements.Add(barrelElement);
        }

        return newElements;
    }
}
