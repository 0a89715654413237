/*
 * Chooses which build configuration is active. In the editor it reads the bundled text asset right
 * away. Elsewhere it requests an online text file and falls back to the bundled asset on error.
 * Once a build is parsed, it broadcasts "custombuild" so that waiting show and hide components
 * apply it.
 */
using UnityEngine;

[System.Serializable]
public class BuildInformation
{
    public enum AdPlatform { ADMOB, IAD, ADUNION, CHARTBOOST };
    public enum Platform { IOS, GOOGLE, AMAZON, SAMSUNG };
    public enum Monetization { PAY, AD, IAP };
    public AdPlatform ads;
    public Monetization payType;
    public Platform store;

    /// <summary>
    /// True only when all three fields match; for example, an ADMOB/AD/GOOGLE check against an
    /// ADMOB/AD/IOS build returns false.
    /// </summary>
    public bool CheckBuild(BuildInformation checkBuild)
    {
        return ((checkBuild.ads == ads) && (checkBuild.payType == payType) && (checkBuild.store == store));
    }
}

[System.Serializable]
public class BuildData
{
    public BuildInformation myInfo;
    public string name;
    public string onlineFilename;
    public string bundleID;
}

public class CustomBuildManager : MonoBehaviour, GenericAssetBundleListener
{
    public BuildInformation switchBuild;
    public BuildData[] builds;
    public CustomBuildState buildState;
    public string onlineFilename;


    void Start()
    {
        // The editor path reads the bundled asset synchronously and sends no "custombuild"
        // message.
        if ((Application.platform == RuntimePlatform.OSXEditor) || (Application.platform == RuntimePlatform.WindowsEditor))
        {
            buildState.Read();
        }
        else
        {
            // This object is passed as the listener, so TextFound or Error below receives the
            // outcome.
            GenericAssetBundleLoader._instance.StartLoad(onlineFilename, this, GenericAssetBundleInstruction.AssetType.TEXT);
        }
    }

    public void AssetBundleFound(AssetBundle bundle, string bundleName, int listeners)
    {
        Debug.Log("CustomBuildManager WTF " + bundleName);
    }
    public void TextFound(string text, string bundleName)
    {
        Debug.Log("CustomBuildManager ONLINE " + bundleName);
        // Read must run before Invoke so listeners find CustomBuildState.myBuild set.
        buildState.Read(text);
        Messenger.Invoke("custombuild");
    }

    public void Error(string bundleName)
    {
        Debug.Log("CustomBuildManager OFFLINE " + bundleName);
        // On error, the bundled saveState asset is used instead.
        buildState.Read();
        Messenger.Invoke("custombuild");
    }
}
