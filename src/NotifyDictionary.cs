/*
 * Keeps one cloned badge per name, and only one badge is shown at a time: each clone starts hidden
 * under manual control, and showing a badge hides the one shown last.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotifyDictionary {

	public Dictionary<string,Notification> notifies = new Dictionary<string, Notification>();
	private Notification lastViewed=null;
	
	public void AddNotify(string notifyName, Transform parent, GameObject myBase)
	{
		GameObject gameNotification = GameObject.Instantiate(myBase) as GameObject;
		Notification n = gameNotification.GetComponent<Notification>();
		n.transform.parent = parent;
		n.transform.localPosition = myBase.transform.localPosition;
		n.transform.localScale = myBase.transform.localScale;
		n.notificationName = notifyName;		
		n.ReWake();
		// This is set after ReWake, so automatic updates leave the clone alone; ForceNotificatin
		// then hides it.
		n.manualNotification = true;
		n.ForceNotificatin(false);
		notifies.Add(notifyName, n);		
	}
	
	public void ShowNotify(string notifyName)
	{
		HideAll();
		lastViewed = notifies[notifyName];
		lastViewed.ManualSetNotification();
	}
	
	public void TurnOff(string notifyName)
	{
		if (notifies.Count==0) return;		// no equipment screen
		// A name that was never added throws KeyNotFoundException.
		notifies[notifyName].TurnOff();
	}
	public void HideAll()
	{
		if (lastViewed!=null)
			lastViewed.ForceNotificatin(false);
	}
	
	public Notification[] GetArray()
	{
		Notification[] nArray = new Notification[notifies.Count];
		int i = 0;
		foreach (Notification n in notifies.Values)
		{
			nArray[i] = n;
			i++;
		}
		return nArray;
	}
}
