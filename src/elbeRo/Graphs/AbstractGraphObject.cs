using UnityEngine;

namespace elbeRo.Graphs
{
	/// <summary>
	/// An object of a graph asset (node, transition, action, parameter ...), found in its graph by
	/// a guid given once and kept.
	/// </summary>
	public abstract class AbstractGraphObject : ScriptableObject, IGraphObject
	{
		[SerializeField]
		[HideInInspector]
		private string guid;

		public string Guid
		{
			get { return guid; }
		}

		public int GuidHash
		{
			get { return string.IsNullOrEmpty(guid) ? 0 : Animator.StringToHash(guid); }
		}

		public abstract IGraphController Controller { get; }

		public void InitGuid()
		{
			guid = System.Guid.NewGuid().ToString();
		}

		protected virtual void OnEnable()
		{
			if(string.IsNullOrEmpty(guid))
			{
				InitGuid();
			}
		}
	}
}
