// Stand-in for the native share plugin: there is no share sheet here, so the request is printed.
public static class NativeSharing
{
	public static void OpenShareDialogueWithImage(string imagePath, string attachmentPath, string subject, string body)
	{
		UnityEngine.Debug.Log("[NativeSharing] share \"" + subject + "\" with " + imagePath);
	}
}
