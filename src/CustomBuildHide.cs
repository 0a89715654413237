/*
 * Hides its GameObject when the active build's ad platform or monetization matches the configured
 * values. If no build is known at Awake, it waits for the "custombuild" message.
 */
using UnityEngine;


public class CustomBuildHide : MonoBehaviour
{
    public BuildInformation.AdPlatform hideOnAdPlatform;
    public BuildInformation.Monetization hideOnMonetization;

    void Awake()
    {
        if (CustomBuildState.myBuild == null)
        {
            Messenger.AddListener("custombuild", CustomStart);
        }
        else
        {
            CustomStart();
        }
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("custombuild", CustomStart);
    }

    void CustomStart()
    {
        // The two checks are independent, so a match on the ad platform alone, or on monetization
        // alone, is enough to hide the object.
        if (CustomBuildState.myBuild.ads == hideOnAdPlatform)
        {
            gameObject.SetActiveRecursively(false);
        }
        if (CustomBuildState.myBuild.payType == hideOnMonetization)
        {
            gameObject.SetActiveRecursively(false);
        }
    }
}
