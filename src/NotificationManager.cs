using UnityEngine;
using System;
using UTNotifications;

public class NotificationManager : MonoSingleton<NotificationManager> {


	void Awake (){
		DontDestroyOnLoad (this.gameObject);
	}

	private void OnApplicationPause(bool pause)
	{
		#if UNITY_EDITOR //에디터에서는 사용되지 않음

		#else
		if (pause == false) {
			CloseAllLocalPush ();
		} else {
			CheckLocalPush ();
		}
		#endif
	}
	public void Init_LocalPush(){
		#if UNITY_EDITOR //에디터에서는 사용되지 않음
		return;
		#endif
		Manager.Instance.Initialize (false,0);
		CloseAllLocalPush ();
	}

	void CloseAllLocalPush(){
		Manager.Instance.CancelAllNotifications ();
		Manager.Instance.SetBadge (0);
	}

	public void CheckLocalPush(){
		CloseAllLocalPush ();

		TimeSpan timeSpan = TimeSpan.FromHours(12);
		ScheduleNotification (Application.productName, MonoSingleton<TableManager>.Instance.GetCaption ("push_0001"), (int)timeSpan.TotalSeconds, 0);
	}



	private void ScheduleNotification(string title, string desc, int scheduleTime, int id)
	{
		Manager.Instance.ScheduleNotification (scheduleTime, title,desc, id);
	}
}
