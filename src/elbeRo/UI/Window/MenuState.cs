namespace elbeRo.UI.Window
{
	public enum MenuState
	{
		/// <summary>
		/// The GameObject of this menu is deactivated.
		/// </summary>
		Deactivated,

		/// <summary>
		/// Still active while its deactivation transitions run.
		/// </summary>
		PendingDeactivation,

		/// <summary>
		/// The menu is activated and can be used.
		/// </summary>
		Active,

		/// <summary>
		/// The GameObject of this menu is activated but custom activation transitions are setted which aren't completed yet.
		/// </summary>
		PendingActivation
	}
}
