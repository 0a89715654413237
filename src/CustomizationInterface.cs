/*
 * Drives the customization menu: catalog buttons, a reset button, the equip indicator and
 * per-product notifications. Awake gives each button a listener index of catalog times 100 plus 1
 * for next, 2 for prev and 3 for select, with -3 for reset, and Activated decodes it into calls on
 * the player's Customization. The customize message toggles the menu, moving the player onto the
 * stage and reloading its saved state on open, and moving it back and saving on close. Purchase
 * checks lock unpurchased assets with lockMaterial, show or hide notifications and set equippable,
 * which blocks closing the menu.
 */
using UnityEngine;
[System.Serializable]
public class CatalogInterface
{
    public UserInterfaceItem next;
    public UserInterfaceItem prev;
    public Notification baseNotify;
    public UserInterfaceItem selectMe;
}

public class CustomizationInterface : MonoBehaviour, UserInterfaceListener
{
    const int INDEXRESET = -3;
    const int INDEXNEXT = 1;
    const int INDEXPREV = 2;
    const int INDEXSELECT = 3;

    bool isOn = false;
    bool init = false;
    public bool alwaysOn = false;
    public InterfaceBroker myBroker;
    public Transform stage;
    public CatalogInterface[] catalogs;
    public UserInterfaceItem reset;
    public bool debugClearABCache = false;
    int[] resetPage;
    int[] resetItem;
    public bool equippable = false;
    public MeshRenderer equipState;
    public Material equipStateOn;
    public Material equipStateOff;
    Transform player;
    public Material lockMaterial;
    public NotifyDictionary myNotifies = new NotifyDictionary();
    public VirtualPurchaseItem[] purchase;
    public AssetBundleWait myWait;

    /// <summary>
    /// Runs from Start and on every loading:end message: registers this interface, updates
    /// notification visibility, reloads the player's saved state and falls back to the equipment
    /// root when no player transform is known.
    /// </summary>
    void Setup()
    {
        SharedInfo.levelSettings.customizationInterface = this;
        if(myNotifies.notifies.Count != 0)
            CheckForUnlockedPurchases();
        if (SharedInfo.sharedSettings.player != null)
        {
            SharedInfo.sharedSettings.player.GetState();
        }
        if (player == null)
        {
            player = SharedInfo.sharedSettings.player.equip.transform;
        }
    }
    void Awake()
    {
        if (Debug.isDebugBuild && debugClearABCache)
        {
            Caching.CleanCache();
        }
        reset.AddListener(this);
        reset.idx = INDEXRESET;
        for (int iter = 0; iter < catalogs.Length; iter++)
        {
            // Catalog 2's buttons, for example, get 201, 202 and 203.
            UserInterfaceItem.AddListener(this, catalogs[iter].next, iter * 100 + INDEXNEXT);
            UserInterfaceItem.AddListener(this, catalogs[iter].prev, iter * 100 + INDEXPREV);
            UserInterfaceItem.AddListener(this, catalogs[iter].selectMe, iter * 100 + INDEXSELECT);
        }
    }
    void Start()
    {
        Setup();
        equippable = true;
        Messenger.AddListener("customize", ToggleMenu);
        Messenger.AddListener("loading:end", Setup);
        Messenger.AddListener("updateProductDisplay", CheckPurchases);

        if (SharedInfo.sharedSettings.player != null)
        {
            SharedInfo.sharedSettings.player.GetState();
        }

        // Populate Notifications as they are enabled (so instantiated ones would work too)
        for (int catIdx = 0; catIdx < catalogs.Length; catIdx++)
        {
            // One notification per product across all of the catalog's pages is cloned from
            // baseNotify under the same parent; the customizationNotifies broadcast then lets
            // CustomizationPopulateNotify collect them.
            if (catalogs[catIdx].baseNotify != null)
            {
                foreach (AssetBundlePage myPage in SharedInfo.sharedSettings.player.catalogs[catIdx].pages)
                {
                    foreach (AssetBundleItem myItem in myPage.items)
                    {
                        myNotifies.AddNotify(myItem.productName, catalogs[catIdx].baseNotify.transform.parent, catalogs[catIdx].baseNotify.gameObject);
                    }
                }
            }
        }

        Messenger.Invoke("customizationNotifies");
    }
    void OnDisable()
    {
        Messenger.RemoveListener("customize", ToggleMenu);
        Messenger.RemoveListener("loading:end", Setup);
        Messenger.RemoveListener("updateProductDisplay", CheckPurchases);
    }
    
    /// <summary>
    /// Replaces every material slot of each renderer with lockMaterial, keeping the slot count;
    /// assigning sharedMaterials changes the renderer without creating material instances.
    /// </summary>
    void AddLockMaterial(Renderer[] lockUs)
    {
        Debug.Log("LockUs " + lockUs.Length);
        foreach (Renderer lockMe in lockUs)
        {
            Debug.Log("LockMe " + lockMe.name);
            Material[] mats = new Material[lockMe.sharedMaterials.Length];
            Debug.Log("sharedMaterials " + lockMe.sharedMaterials.Length + " ");
            for(int iter = 0; iter < lockMe.sharedMaterials.Length; iter ++)
            {
                mats[iter] = lockMaterial;
            }
            lockMe.sharedMaterials = mats;
        }
    }
        
    /// <summary>
    /// Only index 0, the body root, replaces player; the current player is then placed on the stage
    /// when the menu is open or alwaysOn, otherwise reset to its parent's origin.
    /// </summary>
    public void GotItem(GameObject newObject, int idx)
    {
        // Player Only
        if (idx == 0)
        {
            player = newObject.transform;
        }

        if (isOn || alwaysOn)
        {
            player.transform.position = stage.transform.position;
            player.transform.rotation = stage.transform.rotation;
        }
        else
        {
            player.transform.localPosition = Vector3.zero;
            player.transform.localRotation = Quaternion.identity;
        }
        Messenger<int>.Invoke("customized", idx);
        CheckPurchases();
    }

    /// <summary>
    /// purchase is indexed by catalog, so when it is not empty it needs an entry for every idx.
    /// When CheckStatus returns true the object is drawn with lockMaterial and all notifications
    /// hide; otherwise the product's notification shows only while the menu is open.
    /// </summary>
    public void CheckPurchaseLocked(GameObject newObject, int idx, string productName)
    {
        if (purchase.Length > 0)
        {
            purchase[idx].productName = productName;
            if (purchase[idx].CheckStatus()) 
            {
                AddLockMaterial(newObject.GetComponentsInChildren<Renderer>());
                myNotifies.HideAll();
            }
            else
            {
                if (isOn)
                {
                    myNotifies.ShowNotify(productName);
                }
                else
                {
                    myNotifies.TurnOff(productName);
                }
                
            }
        }
        
    }

    public void CheckForUnlockedPurchases()
    {// Called at start to hide and such
        if (SharedInfo.virtualProductManager == null || purchase.Length == 0)
            return;
        foreach (Notification notifyIter in myNotifies.notifies.Values)
        {
            // purchase[0] is reused to test each notification's product by overwriting its
            // productName.
            purchase[0].productName = notifyIter.notificationName;
            notifyIter.gameObject.active = (!purchase[0].CheckStatus());
        }
    }
    public void CheckPurchases()
    {
        // Stays true only when no entry is purchaseable; a single purchaseable entry makes the
        // menu non-equippable and switches equipState to the off material.
        bool hasPurchases = true;
        for (int iter = 0; iter < purchase.Length; iter++)
        {
            if (purchase[iter].purchaseable)
                hasPurchases = false;

        }
        
        if (!hasPurchases)
        {
            equippable = false;
            equipState.sharedMaterial = equipStateOff;
        }
        else
        {
            equippable = true;
            equipState.sharedMaterial = equipStateOn;
        }
    }
    public void ToggleMenu()
    {
        // While open and not equippable, the menu refuses to close and plays the fail sound.
        if (isOn && !equippable)
        {
            MenuAudio.PlayFail();
            return;
        }
        isOn = !isOn;
        if (myBroker != null)
        {
            myBroker.isAwake = isOn;
            myBroker.isActive = isOn;
        }
        Messenger<bool>.Invoke("customizedOn", isOn);
        if (isOn)
        {
           
            myWait.Wait(true);
            if(player != null)
                player.transform.position = stage.transform.position;
            SharedInfo.sharedSettings.player.GetState();
            CheckPurchases();
            if (SharedInfo.levelSettings.gameOn)
            {
                SharedInfo.sharedSettings.ShowPauseMenu(false);
            }

        }
        else
        {
            // Closing puts the player back at its parent's origin and saves the catalog choices to
            // PlayerPrefs.
            player.transform.localPosition = Vector3.zero;
            SharedInfo.sharedSettings.player.SaveState();
        }
    }
    public void Activated(int idx)
    {
        // Reset is handled first because -3 / 100 is 0 in C# and -3 is below 2, so the decode
        // below would treat it as catalog 0's next button.
        if (idx == INDEXRESET)
        {
            SharedInfo.sharedSettings.player.Reset();
            return;
        }

        // With idx 202, catIdx is 2; 202 is not below 202 but is below 203, so catalog 2 steps
        // back.
        int catIdx = idx / 100;
        if (idx < catIdx * 100 + INDEXPREV)
        {
            SharedInfo.sharedSettings.player.NextCatalogItem(catIdx, 1);
            myWait.StartBuffer();
        }
        else if (idx < catIdx * 100 + INDEXSELECT)
        {
            SharedInfo.sharedSettings.player.NextCatalogItem(catIdx, -1);
            myWait.StartBuffer();
        }
        else
        {
            // Select retargets catalog 0's next and prev buttons to the chosen catalog: idx 203
            // gives 201 and 202, so those buttons then step catalog 2.
            catalogs[0].next.idx = idx - INDEXSELECT + INDEXNEXT;
            catalogs[0].prev.idx = idx - INDEXSELECT + INDEXPREV;

            // Provide full idx at gather catalog
            Messenger<int>.Invoke("editNode", catIdx);
        }

    }
    public void Selected(int idx)
    {

    }
    public bool isBlockable()
    {
        return true;
    }
}
