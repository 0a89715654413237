/*
 * While enabled, shows the confirm menu on migration:update, then makes every listed menu passive
 * with item 0 marked.
 */
using UnityEngine;

public class MenuConfirmMigration : MonoBehaviour
{
	public MenuConfirm myMenu;
	
	void OnEnable()
	{	Messenger.AddListener("migration:update", Migration);
	}
	
	void OnDisable()
	{	Messenger.RemoveListener("migration:update", Migration);
	}
	
	void Migration()
	{	Debug.Log("MenuConfirmMigration");
		myMenu.Show();
		// The popup just shown is not hidden here because its transition is running.
		MenuListActions.MenuListPassive(null, 0);
	}
}
