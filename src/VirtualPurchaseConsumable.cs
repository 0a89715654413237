/*
 * Drives a consumable purchase button. Activation asks the shared product manager to buy the named
 * product, and CheckStatus copies that product's price onto the label. PurchaseConsumable enables
 * the linked consumable item and sends it an activate action.
 */
using UnityEngine;

public class VirtualPurchaseConsumable : MonoBehaviour, UserInterfaceListener {
	public string productName;
	int price;
	public GameObject displayProduct;
	public TextMesh priceLabel;
	public UserInterfaceItem activateConsumable;
	// Use this for initialization
	void Start () {
		Debug.Log ("Block-UI-Item");
		UserInterfaceItem.AddBlockerToSelf (gameObject, this);
	}

	public void CheckStatus()
	{
		price = SharedInfo.virtualProductManager.GetProductInfo (productName).price;
		priceLabel.text = "" + price;
	}

	public void PurchaseConsumable()
	{
		Debug.Log ("Remove-UI-Item");
		// The blocker is removed only around this activation and added back right after it.
		UserInterfaceItem.RemoveBlocker(gameObject);
		activateConsumable.gameObject.active = true;
		activateConsumable.SendAction(InteractionType.ACTIVATE, Vector3.zero);
		UserInterfaceItem.AddBlockerToSelf (gameObject, this);
		Debug.Log ("ReBlock-UI-Item");
	}

	public void Selected(int idx) {}
	public void Activated(int idx) 
	{
		SharedInfo.virtualProductManager.Purchase(productName);
	}
	public bool isBlockable() { return true; }
}
