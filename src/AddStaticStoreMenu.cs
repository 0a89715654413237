using UnityEngine;

public class AddStaticStoreMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Makes this object's MenuListActions the shared store menu. It is null if the component
		// is absent.
		SharedInfo.storeMenu = GetComponent<MenuListActions>();
	}
}
