// Stand-in for Stan's Assets Ultimate Mobile local notifications: requests are only logged.
using System;
using UnityEngine;
using SA.Foundation.Templates;

namespace SA.CrossPlatform.Notifications
{
	public class UM_Notification
	{
		public string Title { get; private set; }
		public string Body { get; private set; }
		public string SmallIconName { get; private set; }

		public void SetTitle(string title) { Title = title; }
		public void SetBody(string body) { Body = body; }
		public void SetSmallIconName(string name) { SmallIconName = name; }
	}

	public interface UM_iNotificationTrigger
	{
	}

	public class UM_TimeIntervalNotificationTrigger : UM_iNotificationTrigger
	{
		public long Interval { get; private set; }

		// Seconds from now.
		public UM_TimeIntervalNotificationTrigger(long interval) { Interval = interval; }
	}

	public class UM_NotificationRequest
	{
		public int Identifier { get; private set; }
		public UM_Notification Content { get; private set; }
		public UM_iNotificationTrigger Trigger { get; private set; }

		public UM_NotificationRequest(int identifier, UM_Notification content, UM_iNotificationTrigger trigger)
		{
			Identifier = identifier;
			Content = content;
			Trigger = trigger;
		}
	}

	public interface UM_iNotificationsClient
	{
		void AddNotificationRequest(UM_NotificationRequest request, Action<SA_Result> callback);
		void RemoveAllDeliveredNotifications();
	}

	public static class UM_NotificationCenter
	{
		static UM_iNotificationsClient client = new UM_LocalNotificationsClient();

		public static UM_iNotificationsClient Client { get { return client; } }
	}

	internal class UM_LocalNotificationsClient : UM_iNotificationsClient
	{
		public void AddNotificationRequest(UM_NotificationRequest request, Action<SA_Result> callback)
		{
			// Nothing is scheduled or shown, unlike the real client, which hands the request to
			// the system; only the title, body and a time trigger's seconds are logged, and
			// success is always returned.
			UM_TimeIntervalNotificationTrigger t = request.Trigger as UM_TimeIntervalNotificationTrigger;
			Debug.Log("[Notifications] #" + request.Identifier + " '" + request.Content.Title + "' / '" + request.Content.Body + "'"
				+ (t != null ? " in " + t.Interval + " s" : ""));
			if (callback != null) callback(new SA_Result());
		}

		public void RemoveAllDeliveredNotifications()
		{
			Debug.Log("[Notifications] delivered notifications removed");
		}
	}
}
