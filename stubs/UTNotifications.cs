// Stand-in for the UTNotifications plugin (local notifications), as NotificationManager calls it:
// scheduled notifications are kept in Manager.Instance.Scheduled and written to StandIns.Record;
// CancelAllNotifications empties the list; nothing reaches the device.
using System.Collections.Generic;

namespace UTNotifications {
	public class ScheduledNotification {
		public int triggerInSeconds;
		public string title;
		public string text;
		public int id;
	}

	public class Manager {
		public static Manager Instance { get; } = new Manager();

		public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

		public void Initialize(bool willHandleReceivedNotifications, int startId) {
			StandIns.Record.Add("notifications: initialized");
		}

		public void CancelAllNotifications() {
			Scheduled.Clear();
			StandIns.Record.Add("notifications: all cancelled");
		}

		public void SetBadge(int badgeNumber) {
			StandIns.Record.Add("notification badge: " + badgeNumber);
		}

		public void ScheduleNotification(int triggerInSeconds, string title, string text, int id) {
			Scheduled.Add(new ScheduledNotification { triggerInSeconds = triggerInSeconds, title = title, text = text, id = id });
			string when = triggerInSeconds % 3600 == 0 ? (triggerInSeconds / 3600) + "h" : triggerInSeconds + "s";
			StandIns.Record.Add("notification scheduled: " + text + " in " + when);
		}
	}
}
