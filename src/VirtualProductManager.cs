/*
 * Loads the virtual store catalog from a CSV text asset at Awake and runs the buy flow against
 * VirtualBank. Purchase looks up the product and shows either the price warning or the confirm
 * dialog, which it fills through MenuActionVirtualPurchase. That dialog calls PurchaseConfirmed,
 * which marks the item owned in PlayerPrefs, withdraws its price, triggers matching consumables
 * and refreshes every item display. Awake also registers this object in SharedInfo and collects
 * the scene's purchase items.
 */
using UnityEngine;

public class VirtualProductManager : MonoBehaviour {

	//Store game content manager
	public TextAsset virtualProducts;
	private ProductData[] data;
	public VirtualPurchaseItem[] roster;
	public VirtualPurchaseConsumable[] consumables;

	private CSVTable virtualProductTable;

	public MenuConfirm confirm;
	public TextMesh confirmText;
	public MenuActionVirtualPurchase virtualPurchase;
	public MenuConfirm priceWarning;
	public VirtualStore store;

	void Awake () 
	{
		SharedInfo.virtualProductManager = this;
		roster = FindObjectsOfType(typeof(VirtualPurchaseItem)) as VirtualPurchaseItem[];
		consumables = FindObjectsOfType(typeof(VirtualPurchaseConsumable)) as VirtualPurchaseConsumable[];

		// Column layout: 0 id, 1 price, 2 name, 3 description, 4 lockUntil, 5 lockDescription. In
		// both text columns, *** becomes a line break.
		virtualProductTable = CSVReader.ReadCSVText(virtualProducts.text);
		data = new ProductData[virtualProductTable.tableLength];

		for(int i=0; i< virtualProductTable.tableLength; i++){
			data[i] = new ProductData();
			data[i].id = virtualProductTable.column[0].stringValues[i];
			data[i].name = virtualProductTable.column[2].stringValues[i];
			data[i].price = virtualProductTable.column[1].intValues[i];
			data[i].description = virtualProductTable.column[3].stringValues[i].Replace("***",System.Environment.NewLine);//parse Environment.Newline
			data[i].lockUntil = virtualProductTable.column[4].intValues[i];
			data[i].lockDescription = virtualProductTable.column[5].stringValues[i].Replace("***",System.Environment.NewLine);//parse Environment.Newline
		}
		// Sent only after data is filled, so listeners can query products straight away.
		Messenger.Invoke("virtualProductManager");
	}

	/// <summary>
	/// Registers this instance and rescans items without reloading the table or the consumables.
	/// </summary>
	public void MeFirst(){
		SharedInfo.virtualProductManager = this;
		roster = FindObjectsOfType(typeof(VirtualPurchaseItem)) as VirtualPurchaseItem[];
	}

	public void UpdateDisplay(){
		foreach(VirtualPurchaseItem virtualitem in roster ){
			virtualitem.CheckStatus();
			virtualitem.StatusUpdate();
		}
		foreach(VirtualPurchaseConsumable virtualConsumable in consumables){
			virtualConsumable.CheckStatus();
		}
		Messenger.Invoke("updateProductDisplay");
		// BroadCast also saves the balance, so refreshing the display persists a withdrawal.
		VirtualBank.BroadCast();
	}

	public void Purchase (string itemName) 
	{
		Debug.Log("Purchase");
		int idx = GetProductIndex(itemName);
		// An unknown name returns before the pause menu is hidden.
		if(idx == -1){return;}
		Messenger<bool>.Invoke("showPauseMenu",false);
		// Confirmation is offered only when the balance covers the price, e.g. a balance of 40
		// against a price of 50 shows priceWarning.
		if(VirtualBank.balance.item<data[idx].price){
			Debug.Log("Warning");
			priceWarning.Show();
		}else{
			Debug.Log("Confirm");
			confirm.Show();
			virtualPurchase.ConfirmPurchase(data[idx].name,data[idx].price.ToString(),itemName,data[idx].description);
		}
	}

	public void PurchaseConfirmed(string itemName)
	{
		Messenger<string,string>.Invoke("metric",itemName,"Purchase");
		UnlockItem(itemName);
		VirtualBank.Withdrawl(GetProductInfo(itemName).price);
		PurchaseConsumable(itemName);
		Messenger<bool>.Invoke("showPauseMenu",true);
		UpdateDisplay();
	}

	public bool IsPurchasedCheck(string itemName){
		// Ownership is a PlayerPrefs int keyed by the item name; a missing key reads 0, meaning
		// not owned.
		return PlayerPrefs.GetInt(itemName)>0;
	}

	public void UnlockItem(string itemName){
		PlayerPrefs.SetInt(itemName,1);
	}

	public ProductData GetProductInfo(string itemName){
		int idx = GetProductIndex(itemName);
		if(idx==-1){
			return null;
		}else{
			return data[idx];
		}
	}
	public int GetProductIndex(string itemName){
		for(int i =0; i<data.Length; i++){
			// Matching is by substring and the first row wins, e.g. itemName hat matches an id of
			// tophat if that row comes first.
			if(data[i].id.Contains(itemName)){
				return i;
			}
		}
		return -1;
	}

	public void PurchaseConsumable(string itemName)
	{
		Messenger<string,string>.Invoke("metric",itemName,"Purchase");
		for(int i =0; i<consumables.Length; i++){
			// Every consumable whose productName contains the name is triggered, not just the
			// first.
			if(consumables[i].productName.Contains(itemName)){
				consumables[i].PurchaseConsumable();
			}
		}
	}
}
