/*
 * Seven pointer event kinds; OnPointerClick is zero and the default.
 */
namespace elbeRo.UI.UGUI
{
	public enum UGUIEventType
	{
		OnPointerClick,
		OnGazedAt,
		OnPointerPress,
		OnPointerUp,
		OnPointerDown,
		OnPointerEnter,
		OnPointerExit
	}
}
