/*
 * Expands one placed sprinkler into two trickset elements: first the trick prefab at the placement
 * point with trickScale, then a ball prefab offset by ballPosition with its own scale.
 */
using System.Collections.Generic;
using UnityEngine;
using CYVATRA.Show.Tricks;
using LevelEditorTrickMetaData = CYVATRA.LevelEditor.Tricks.TrickData;

public class LevelEditorWaterSprinklerTrickMetaData : LevelEditorTrickMetaData
{
	[SerializeField]
	private GameObject ballPrefab;

	[SerializeField]
	private Vector3 ballPosition;

	[SerializeField]
	private Vector3 ballScale = Vector3.one;

	public override List<TricksetElement> GetElements(Vector3 position)
	{
		List<TricksetElement> output = new List<TricksetElement>();

		TricksetElement element = new TricksetElement();
		element.Position = position;
		element.Scale = trickScale;
		element.Prefab = trickPrefab;

		output.Add(element);

		TricksetElement ball = new TricksetElement();
		ball.Prefab = ballPrefab;
		// For a placement at (2, 1, 0) and ballPosition (0, 3, 0), the ball sits at (2, 4, 0).
		ball.Position = position + ballPosition;
		ball.Scale = ballScale;

		output.Add(ball);

		return output;
	}
}
