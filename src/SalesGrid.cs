using UnityEngine;

/// <summary>
/// The grid of the sale category; pack items lay it out again when they change.
/// </summary>
public class SalesGrid : MonoBehaviour
{
	public UIGrid Grid;
}
