using System;

namespace elbeRo.General
{
	/// <summary>
	/// Serializable int range.
	/// </summary>
	[Serializable]
	public struct MinMaxInt
	{
		public int min;
		public int max;

		public MinMaxInt(int min, int max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
