using UnityEngine;

public class BankBalanceUpdate : MonoBehaviour {
	
	public TextMesh bankBalance;
	// Use this for initialization
	void Start () {
	
		Messenger<int>.AddListener("bankBalance",UpdateBalance);
	}

	void UpdateBalance(int balance){
		bankBalance.text = ""+balance;
	}
	
	void OnDestroy () 
	{
		Messenger<int>.RemoveListener("bankBalance",UpdateBalance);
	}
}
public class MenuActionAddCurrency : MenuAction {
	
	bool waitingForResponse = false;
	public MenuListActions store;

	public override void Action(bool result){
		if(result){
			store.Activated(0);
		}else{

		}
	}
}


public class MenuActionPurchase : MenuAction {
	
	bool waitingForResponse = false;
	
	public override void Action(bool result){
		if(result){
#if UNITY_IPHONE || UNITY_ANDROID
			CALVEVELStoreInterface.PurchaseProduct(0);
#endif
			waitingForResponse = true;
		}else{
		}
	}

	void Update(){
		if(!waitingForResponse){return;}
#if UNITY_IPHONE || UNITY_ANDROID
		if(CALVEVELStoreInterface.IsStoreOpen() == false || CALVEVELStoreInterface.ResponseRecieved()){
			if(CALVEVELStoreInterface.NumberOfProductsPurchased(0) > 0)
				this.Unlock();

			waitingForResponse = false;		
		}
#endif
	}

	void Unlock(){
		//NOTE: i've decided against having a Central Library, Central Storage Router or anything of the sort. 
		//Each little bit that needs to save it's status should handle that locally so that you can turn 
		//off and on features and don't have dependency problems
		PlayerPrefs.SetInt("FULLVERSION",1);
		PlayerPrefs.Save();
	}
}
public class MenuActionVirtualPurchase : MenuAction {

	bool waitingForResponse = false;

	public string virtualProductName;

	public TextMesh nameText;
	public TextMesh costText;
	public TextMesh descText;

	public void ConfirmPurchase(string name, string cost,string item,string desc){
		nameText.text = name;
		costText.text = cost;
		descText.text = desc;
		virtualProductName = item;
	}

	public override void Action(bool result){
		if(result){
			SharedInfo.virtualProductManager.PurchaseConfirmed(virtualProductName);
		}else{
			Messenger<bool>.Invoke("showPauseMenu",true);
		}
	}
}


public class MenuActionWifi :MenuAction{
	public override void Action(bool result){
		if(result){
			PlayerPrefs.SetInt("permissionWifi",1);
		}
	}
}

public class RealPurchase : MonoBehaviour {

	public TextMesh price;
	public TextMesh title;
	public MaterialState matState;

	public string productName;
	public int productID;

	public enum PurchaseType{
		CREDITS,
		REMOVE_ADS
	}

	public PurchaseType myType;

	public int virtualCredit;

	// Use this for initialization
	void Start () {
		matState.TurnOff();
	}
	
	public void SetPrice(string priceIn){
		price.text = priceIn;
		matState.TurnOn();
	}
}
