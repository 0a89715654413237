/*
 * Holds the active build in the static myBuild, which the show and hide components read.
 */
using UnityEngine;

[System.Serializable]
public class CustomBuildState
{
    public static BuildInformation myBuild;

    public TextAsset saveState;


    public void Read(string txt)
    {
        myBuild = XMLRomper.DeserializeObject(txt, typeof(BuildInformation)) as BuildInformation;
        // A null parse result becomes a default BuildInformation: ADMOB, PAY, IOS, the first
        // member of each enum.
        if (myBuild == null)
        {
            myBuild = new BuildInformation();
        }
    }

    public void Read()
    {
        Debug.Log("CustomBuildState:Read " + saveState.text);
        Read(saveState.text);
    }

    /// <summary>
    /// Requires Read to have run first, since myBuild is null before that.
    /// </summary>
    public static bool IsPayType(BuildInformation.Monetization payType)
    {
        return (myBuild.payType == payType);
    }

    public static bool IsAdType(BuildInformation.AdPlatform adType)
    {
        return (myBuild.ads == adType);
    }

}
