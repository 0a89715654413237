/*
 * Fills its Notification's children from the customization interface's notification list on each
 * customizationNotifies broadcast, then parents and refreshes them. Listening stops while
 * disabled, and PopulateNotifies needs SharedInfo.levelSettings.customizationInterface, which the
 * interface's Setup assigns.
 */
using UnityEngine;

public class CustomizationPopulateNotify : MonoBehaviour 
{
    public Notification myNotification;

    void Awake()
    {
        // Falls back to a Notification on the same object when none is assigned.
        if (myNotification == null)
        {
            myNotification = GetComponent<Notification>();
        }
        Messenger.AddListener("customizationNotifies", PopulateNotifies);

    }
    void OnEnable()
    {
        // Awake has already added it the first time, so it is removed first to stay registered once.
        Messenger.RemoveListener("customizationNotifies", PopulateNotifies);
        Messenger.AddListener("customizationNotifies", PopulateNotifies);
    }
    void OnDisable()
    {
        Messenger.RemoveListener("customizationNotifies", PopulateNotifies);
    }

    void PopulateNotifies()
    {
        myNotification.myChildren = SharedInfo.levelSettings.customizationInterface.myNotifies.GetArray();
        myNotification.ParentMe();
        myNotification.ManualSetNotification();
    }
}
