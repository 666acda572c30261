namespace CYVATRA.Platform.PushNotifications
{
    /// <summary>
    /// Local notifications of the device: scheduled ones are given an id, by which they are
    /// cancelled again (an unknown id, such as -1, cancels nothing).
    /// </summary>
    public static class PlatformUtils
    {
        public static int ScheduleNotification(long delaySeconds, string title, string message, string sound,
            string category, string userData, string smallIcon, string largeIcon)
        {
            return LocalNotifications.Schedule(delaySeconds, title, message, sound, smallIcon, largeIcon);
        }

        public static void CancelNotification(int id)
        {
            LocalNotifications.Cancel(id);
        }
    }
}
