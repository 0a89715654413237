using UnityEngine;

public class GenericMarket : MonoBehaviour {
	private CUMonoBehaviour[] roster;
	private int cursor;
	
	public void Populate(System.Type typeIn)
	{
		roster = FindObjectsOfType(typeIn) as CUMonoBehaviour[];
	}
	
	//hopefully returns a type CUMonoBehaviour that then can cast as needed.
	//there was something about CUMonoBehaviour that should allow this to work...
	private CUMonoBehaviour GetNextGenric(){
		// Unlike the other markets, this skips pieces that are not awake and returns the first
		// awake one; an empty roster divides by zero.
		cursor = (cursor+1)%roster.Length;
		int forcedStop = 0;
		while(!roster[cursor].isAwake){
			cursor = (cursor+1)%roster.Length;
			forcedStop++;
			if(forcedStop == roster.Length) // prevents drops like crazy!?
				return null;
		}
		return roster[cursor];
	}
}
