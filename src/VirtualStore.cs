/*
 * Sells real-money products through CALVEVELStoreInterface, one per purchaseInterface button, with
 * the button index doubling as the store's product index. Until the store reports open,
 * CentralUpdate asks again each time the one-second checkOpen timer fires, and then fills in the
 * prices. After a purchase or restore it waits for a response and, for credit and ad-removal
 * products, deposits virtualCredit times the count bought, clears the product and refreshes the
 * menu.
 */
using UnityEngine;

public class VirtualStore : CUMonoBehaviour, UserInterfaceListener {

	public UserInterfaceTouch[] purchaseInterface;
	private RealPurchase[] purchase;
	
	private bool waitingForProduct;
	
	private Timer checkOpen;

	private bool storeOpen;

	private MenuList myMenuList;

	void Start() {
        CALVEVELStoreInterface.Start();

		myMenuList = GetComponent<MenuList>();

		purchase = new RealPurchase[purchaseInterface.Length];
		for (int i = 0; i < purchaseInterface.Length; i++) {
			
			purchaseInterface[i].AddListener(this);
			purchase[i] = purchaseInterface[i].GetComponent<RealPurchase>();
		}

		checkOpen.Countdown(1.0f);
	}

	public override void CentralUpdate(float dt) {
		if (!storeOpen) {
			if (checkOpen.isRunning && checkOpen.RunReset(dt)) {
				storeOpen = CALVEVELStoreInterface.IsStoreOpen();
			
				if (storeOpen) {
                    for (int i = 0; i < purchase.Length; i++) {
                        purchase[i].SetPrice(CALVEVELStoreInterface.GetFormattedPrice(i));
                    }
				}
			}
		} else {
			if (waitingForProduct && CALVEVELStoreInterface.ResponseRecieved()) {
				for (int i = 0; i < purchaseInterface.Length; i++) {
					int productCount = CALVEVELStoreInterface.NumberOfProductsPurchased(i);
					if (productCount > 0) {
						if (purchase[i].myType == RealPurchase.PurchaseType.REMOVE_ADS) {
							// Ad removal is stored in PlayerPrefs under NoAds and announced before
							// its credits are deposited.
							PlayerPrefs.SetInt("NoAds", 1);
							Messenger.Invoke("purchase:noads");
						}

						if (purchase[i].myType == RealPurchase.PurchaseType.CREDITS || 
						    purchase[i].myType == RealPurchase.PurchaseType.REMOVE_ADS) {
							// With virtualCredit 100 and two purchases, 200 is deposited.
							VirtualBank.Deposit(purchase[i].virtualCredit * productCount);
							CALVEVELStoreInterface.ClearProduct(i);
							SharedInfo.virtualProductManager.UpdateDisplay();
							MenuListActions.MenuListPassive(myMenuList, 0);
						}
					}
				}
			}
		}
	}

	public bool isBlockable() {
		return true;
	}
	                                                 
	public void Selected(int idx) {}

	public void Activated(int idx) {
		Messenger<string, string>.Invoke("metric", "Credits."+idx, "Purchase");

		CALVEVELStoreInterface.PurchaseProduct(idx);
		
		waitingForProduct = true;
	}

    public void Restore() {
        CALVEVELStoreInterface.RestoreProducts();
        waitingForProduct = true;
    }
}
