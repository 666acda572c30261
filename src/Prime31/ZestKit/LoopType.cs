namespace Prime31.ZestKit
{
	/// <summary>
	/// The name clashes with elbeRo.Audio.LoopType, so files importing both namespaces must
	/// qualify it.
	/// </summary>
	public enum LoopType
	{
		None,
		RestartFromBeginning,
		PingPong
	}
}
