/*
 * Keeps the player's page and item choice for each asset bundle catalog, saves it in PlayerPrefs
 * and loads the chosen assets through the catalogs, which report back through GotItem. GotItem
 * instantiates the asset, lets the customization interface lock unpurchased items, and hands it to
 * Equipment, whose returned root replaces equip. Stepping and resetting are refused while any
 * catalog is waiting.
 */
using UnityEngine;

public class Customization : MonoBehaviour, CatalogListener
{
    public AssetBundleCatalog[] catalogs;
    public Equipment equip;
    public CatalogIndexArray state;
    void Awake()
    {
        // ManualWake runs first so SharedInfo.sharedSettings exists; state gets one entry per
        // catalog, which every index[catIdx] below relies on.
        SharedSettings.ManualWake();
        SharedInfo.sharedSettings.player = this;
        state.Create(catalogs.Length);
    }
    void Start()
    {
        for (int iter = 0; iter < catalogs.Length; iter++)
        {
            catalogs[iter].PreLoadBundles();
        }
        GetState();
    }

    public void NextCatalogItem(int idx, int dir)
    {
        if (IsWaiting())
            return;
        catalogs[idx].NextAsset(this, dir);
    }

    public void GotItem(GameObject asset, int idx, string productName)
    {
        GameObject customizeObj = Instantiate(asset) as GameObject;
        if (SharedInfo.levelSettings.customizationInterface != null)
        {
            SharedInfo.levelSettings.customizationInterface.CheckPurchaseLocked(customizeObj, idx, productName);
        }
        // Reassigned because a body swap at index 0 returns a new Equipment.
        equip = equip.UpdateAsset(customizeObj, idx);
        if (SharedInfo.levelSettings.customizationInterface != null)
        {
            SharedInfo.levelSettings.customizationInterface.GotItem(customizeObj, idx);
        }
    }
    public bool IsWaiting()
    {
        for (int iter = 0; iter < catalogs.Length; iter++)
        {
            if (catalogs[iter].wait)
                return true;
        }
        return false;
    }

    public void SaveState()
    {
        for (int catIdx = 0; catIdx < catalogs.Length; catIdx++)
        {
            state.index[catIdx].page = catalogs[catIdx].page;
            state.index[catIdx].item = catalogs[catIdx].item;

            // Keys are the catalog name plus .page or .item; a key never saved reads back as 0.
            PlayerPrefs.SetInt(catalogs[catIdx].name + ".page", state.index[catIdx].page);
            PlayerPrefs.SetInt(catalogs[catIdx].name + ".item", state.index[catIdx].item);
        }
    }
    public void GetState()
    {
        for (int catIdx = 0; catIdx < catalogs.Length; catIdx++)
        {
            Debug.Log(name + " catalogs " + catIdx);
            state.index[catIdx].page = PlayerPrefs.GetInt(catalogs[catIdx].name + ".page");
            state.index[catIdx].item = PlayerPrefs.GetInt(catalogs[catIdx].name + ".item");
        }
        // The saved choice is loaded here, unless a catalog is still waiting.
        Reset();
    }
    public void Reset()
    {
        if (IsWaiting())
            return;

        FindState(state, this);
    }

    public void FindState(CatalogIndexArray customState, CatalogListener listenter)
    {
        for (int catIdx = 0; catIdx < catalogs.Length; catIdx++)
        {
            // Catalogs without pages are skipped.
            if (catalogs[catIdx].pages.Length > 0)
            {
                catalogs[catIdx].FindAsset(listenter, customState.index[catIdx].page, customState.index[catIdx].item);
            }
        }
    }

}
