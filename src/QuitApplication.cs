using UnityEngine;

public class QuitApplication : UserInterfaceUtility
{
	public override void Activated( int idx )
	{
		Quit();
	}
	
	// Update is called once per frame
	void Update () {
		//code for back key press.
		if( Application.platform == RuntimePlatform.Android )
		{
			// Escape is the Android back key; GetKey fires every frame while held.
			if( Input.GetKey( KeyCode.Escape ) )
			{
				Quit();
			}
		}
	}
	
	/// <summary>
	/// Sends "quit" to listeners before Application.Quit.
	/// </summary>
	private void	Quit()
	{
		Messenger.Invoke("quit");
		Debug.Log("QUIT");
		Application.Quit();
	}
}
