/*
 * Menu entry for one virtual product. CheckStatus reads the purchase state, price and unlock level
 * from SharedInfo.virtualProductManager. An item that is owned, disabled or free loses its UI
 * blocker and hides its display product; otherwise it is shown as buyable with its display product
 * and lock overlay. Activated buys the product once its lock level is unlocked and otherwise plays
 * the failure sound.
 */
using UnityEngine;

public class VirtualPurchaseItem : MonoBehaviour, UserInterfaceListener {
    [HideInInspector]
    public string productName;
    private int price;

    private bool purchased;
    
    [HideInInspector]
    public bool purchaseable;
    
    public Renderer productText;
    
    public Material productOffMat;
    public Material productOnMat;

    public GameObject displayProduct;
    
    public TextMesh priceLabel;
    
    [HideInInspector]
    public int lockUntil;
    
    [HideInInspector]
    public Unlock.UnlockLayer myLayer;
    
    public GameObject locked;
    
    public GameObject notification;

    void Start() {
        // Starts blocked; CheckStatus lifts the blocker once the product turns out to be owned,
        // disabled or free.
        UserInterfaceItem.AddBlockerToSelf(gameObject, this);
        if (locked != null) {
            locked.SetActiveRecursively(true);
        }
    }

    // Update Status
    public void StatusUpdate() {
        // Uses the purchase state and price from the last CheckStatus, so before that call price
        // is 0 and the menu is pushed on.
        if (purchased || !enabled || price == 0) {
            MenuListActions.ActivatePush();
        }
    }

    public bool CheckStatus() {
        ProductData data = SharedInfo.virtualProductManager.GetProductInfo(productName);
        
        purchased = SharedInfo.virtualProductManager.IsPurchasedCheck(productName);
        price = data.price;
        lockUntil = data.lockUntil;
        
        priceLabel.text = "" + price;
        
        if (purchased || !enabled || price == 0) {
            UserInterfaceItem.RemoveBlocker(gameObject);
            if (productText != null) {
                productText.sharedMaterial = productOnMat;
            }
            displayProduct.SetActiveRecursively(false);
            MenuListActions.ActivatePush();
        } else {
            if (productText != null) {
                productText.sharedMaterial = productOffMat;
            }
            displayProduct.SetActiveRecursively(true);
            UserInterfaceItem.AddBlockerToSelf(gameObject, this);
            if (locked != null) {
                locked.SetActiveRecursively(!SharedInfo.checkLock.IsUnlock(lockUntil));
            }
        }

        purchaseable = !purchased && gameObject.active;

        // Returns true while the item is still locked, independent of whether it was bought.
        return !SharedInfo.checkLock.IsUnlock(lockUntil);
    }
    
    public void Selected(int idx) {
    }

    public void Activated(int idx) {
        if (!SharedInfo.checkLock.IsUnlock(lockUntil)) {
            MenuAudio.PlayFail();
            return;
        }
        
        Debug.Log("PurchaseItem");
        SharedInfo.virtualProductManager.Purchase(productName);

        MenuListActions.MenuListPassive(null, -1);
    }

    public bool isBlockable() {
        return true;
    }
}
