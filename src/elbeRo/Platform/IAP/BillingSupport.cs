namespace elbeRo.Platform.IAP
{
	/// <summary>
	/// Unknow is the first member and so the default, which means nothing has been checked yet.
	/// </summary>
	public enum BillingSupport
	{
		/// <summary> The support hasn't been checked yet. </summary>
		Unknow,
		/// <summary> Currently checking for support </summary>
		Pending,
		/// <summary> Is supported </summary>
		Yes,
		/// <summary> Isn't supported </summary>
		No,
	}
}
