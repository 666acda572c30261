/*
 * Severity levels numbered from Internal (1) to Error (4), so comparing the numbers ranks them.
 */
namespace elbeRo.AssetVerifier
{
	public enum MessageSeverity
	{
		Internal = 1,
		Info = 2,
		Warning = 3,
		Error = 4,
	}
}
