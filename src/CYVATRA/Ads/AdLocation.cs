/*
 * Enum of ten ad placements, with None as the zero default.
 */
namespace CYVATRA.Ads
{
	public enum AdLocation
	{
		None,
		SpinWheel,
		SpinWheelAdditional,
		General,
		Menu,
		ShopInterstitial,
		EarlyPostTimerUnlockMenu,
		Crossroad,
		UnlockLevel,
		Edit_Button
	}
}
