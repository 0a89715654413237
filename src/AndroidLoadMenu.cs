/*
 * On Android, loads the menu through the loading fader while Escape is held and a game is on;
 * GetKey stays true while the key is held, so the call repeats each frame.
 */
using UnityEngine;

public class AndroidLoadMenu : MonoBehaviour {
	void Update () {
		
		if(Application.platform == RuntimePlatform.Android){
			if(Input.GetKey(KeyCode.Escape) && SharedInfo.levelSettings.gameOn){
				LoadingFader.GetFader().LoadMenu();
			}
		}
	}
}
