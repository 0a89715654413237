/*
 * Interface button that broadcasts customize, which toggles the customization menu.
 */
using UnityEngine;

public class CustomizeTrigger : UserInterfaceUtility
{
    public override void Activated(int idx)
    {
        Debug.Log("customizeTriggered");
        Messenger.Invoke("customize");
    }
}
