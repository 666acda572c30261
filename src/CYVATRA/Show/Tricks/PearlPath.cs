/*
 * Holds an inspector-edited list of path node objects and a path color, exposed through properties
 * alongside a fixed node name.
 */
namespace CYVATRA.Show.Tricks
{
	using System.Collections.Generic;
	using elbeRo.General;
	using UnityEngine;
		
	public sealed class PearlPath : CachedMonoBehaviour
	{
		#region Inspector set Variables

		[SerializeField]
		private Color pathColor = new Color(1, 1, 1);
		
		[SerializeField]
		private List<GameObject> nodes = new List<GameObject>();
		
		private string pathNodeName = "PathNode";
		#endregion

		public List<GameObject> Nodes 
		{
			get { return nodes; }
			// The setter swaps in the given list itself, without copying it.
			set { nodes = value; }
		}

		public Color PathColor 
		{
			get { return pathColor; }
		}

		public string PathNodeName 
		{
			get { return pathNodeName; }
		}
	}
}
