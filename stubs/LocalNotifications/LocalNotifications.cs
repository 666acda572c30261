// Stand-in for the device's local notification service that the game's PlatformUtils hands its
// notifications to: nothing is shown; it keeps the notifications scheduled and not yet cancelled.
using System;
using System.Collections.Generic;

public static class LocalNotifications
{
	public sealed class Notification
	{
		public int id;
		public DateTime fireTime;
		public string title;
		public string message;
		public string sound;
		public string smallIcon;
		public string largeIcon;
	}

	private static readonly List<Notification> scheduled = new List<Notification>();
	private static int lastId;

	public static IList<Notification> Scheduled
	{
		get { return scheduled.AsReadOnly(); }
	}

	/// <summary>Records the notification to fire delaySeconds from now and returns its id.</summary>
	public static int Schedule(long delaySeconds, string title, string message, string sound, string smallIcon, string largeIcon)
	{
		var notification = new Notification
		{
			id = ++lastId,
			fireTime = DateTime.Now.AddSeconds(delaySeconds),
			title = title,
			message = message,
			sound = sound,
			smallIcon = smallIcon,
			largeIcon = largeIcon
		};
		scheduled.Add(notification);
		UnityEngine.Debug.Log("[LocalNotifications] scheduled " + notification.id + " at " + notification.fireTime + ": " + title);
		return notification.id;
	}

	public static void Cancel(int id)
	{
		scheduled.RemoveAll(n => n.id == id);
	}
}
