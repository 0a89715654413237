/*
 * A UI button that broadcasts the negated SoundTrack.MUTE to request a music mute toggle, then
 * shows the state.
 */
using UnityEngine;

public class MuteMusic : MonoBehaviour, UserInterfaceListener {
	public Renderer button;
	public Material matON;
	public Material matOFF;
	
	// Use this for initialization
	void Start () {
		UserInterfaceItem.ListenToSelf (gameObject,this);
	}
	
	public void Activated(int idx){
		Messenger<bool>.Invoke ( "audio:music:mute", !SoundTrack.MUTE );
		// The material follows SoundTrack.MUTE as read after the broadcast.
		if (SoundTrack.MUTE) button.sharedMaterial = matON;
		else button.sharedMaterial = matOFF;
	}
	
	public void Selected(int idx){
	}
	
	public bool isBlockable()
	{return false;}
}
