/*
 * Stacks donutAmount copies of the trick prefab into a pile, each one a further offset away from
 * the given position than the one before.
 */
using UnityEngine;
using CYVATRA.Show.Tricks;
using LevelEditorTrickMetaData = CYVATRA.LevelEditor.Tricks.TrickData;
using System.Collections.Generic;

public class LevelEditorDonutPileTrickMetaData : LevelEditorTrickMetaData
{
    [SerializeField]
    private int donutAmount = 3;

    [SerializeField]
    private Vector3 offset = new Vector3(0, 2, 0);

    public override List<TricksetElement> GetElements(Vector3 position)
    {
        var newElements = new List<TricksetElement>();

        for (int i = 0; i < donutAmount; i++)
        {
            var newDonut = new TricksetElement();
            // Donut i sits i offsets away, so with the default (0, 2, 0) three donuts land at
            // heights +0, +2 and +4.
            newDonut.Position = position + i * offset;
            newDonut.Scale = trickScale;
            newDonut.Prefab = trickPrefab;

            newElements.Add(newDonut);
        }

        return newElements;
    }
}
