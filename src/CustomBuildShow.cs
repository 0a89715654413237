/*
 * Keeps its GameObject active only when the active build matches showOnBuild on all three fields.
 * The check is deferred to the "custombuild" message if no build is known at Awake.
 */
using UnityEngine;


public class CustomBuildShow : MonoBehaviour
{
    public BuildInformation showOnBuild;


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
        gameObject.SetActiveRecursively(CustomBuildState.myBuild.CheckBuild(showOnBuild));
    }
}
