namespace TypeReferences
{
	/// <summary>
	///     Determines how types are grouped.
	/// </summary>
	public enum ClassGrouping
	{
		/// <summary>
		///     Displays all types in a single list without any grouping.
		/// </summary>
		None,

		/// <summary>
		///     Displays types grouped by namespace.
		/// </summary>
		ByNamespace,

		/// <summary>
		///     Displays types grouped by namespace with each namespace flattened to
		///     form a single group.
		///     An example of what use this could be would to display "Scripts" instead of "Scripts.Level.Node".
		/// </summary>
		ByNamespaceFlat,

		/// <summary>
		///     Uses the values of the <see cref="UnityEngine.AddComponentMenu"/>
		///     attributes to group the types.
		/// </summary>
		ByAddComponentMenu
	}
}
