// Stand-in for the Simple Android Notifications plugin's NotificationManager: local notifications
// scheduled on the device; each schedule and cancel is recorded for the host.
using System;
using Assets.SimpleAndroidNotifications.Enums;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		static int lastId;

		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
		{
			int id = ++lastId;
			Engine.Record("notification", "#" + id + " in " + delay + " [" + smallIcon + "] " + title + ": " + message);
			return id;
		}

		public static void Cancel(int id)
		{
			Engine.Record("notification", "cancel #" + id);
		}

		public static void CancelAll()
		{
			Engine.Record("notification", "cancel all");
		}
	}
}
