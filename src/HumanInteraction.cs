/*
 * Merges device touches and the left mouse button into one dictionary of GenericTouch records
 * keyed by finger ID as text, and registers itself as SharedInfo.interaction for readers. Each
 * InteractionUpdate refreshes the records and tracks firstTouch. It then sends a "touch" message
 * to listeners and finally sets touchCount to the number of records. The mouse acts as finger 0
 * with Began, Moved and Ended phases.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenericTouch
{
	public int fingerId;
	public Vector2 position;
	public Vector2 delta;
	public TouchPhase phase;
	public int touchCount;
}

public class HumanInteraction : MonoBehaviour
{
	public Dictionary<string,GenericTouch> touchDictionary = new Dictionary<string,GenericTouch>();
	public List<string> 		deadTouch = new List<string>();
	public bool 				isMouseDragging;
	public Vector2 				mouseStart;
	public int					totalTouches;
	public int 					touchCount;
	public GenericTouch 		firstTouch;
	private int 				lastCount = 0;
	
	void Start () 
	{
		SharedInfo.interaction = this;
	}
	
	public void InteractionUpdate( float dt )
	{
		if ( Input.touchCount > 0 )
		{
			touchCount = Input.touchCount;
			// Touches that ended last update are removed only now, so listeners see each Ended or
			// Canceled phase for one full update before the record goes away.
			foreach( string id in deadTouch )
			{
				touchDictionary.Remove( id );	
			}
			deadTouch.Clear();
			for( int i = 0; i < Input.touchCount; i++ )
			{
				GenericTouch touch;
				if(touchDictionary.ContainsKey(""+Input.touches[i].fingerId))
				{
					touch = touchDictionary[""+Input.touches[i].fingerId];
					// For a known finger, delta is measured against the stored position rather
					// than Unity's deltaPosition; new fingers take deltaPosition.
					touch.delta = Input.touches[i].position - touch.position;
					touch.position = Input.touches[i].position;
					touch.phase = Input.touches[i].phase;
					touch.touchCount = touchCount;
					if(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
					{
						deadTouch.Add(""+touch.fingerId);
					}
				}else{
					totalTouches++;
					touch = new GenericTouch();
					touch.fingerId = Input.touches[i].fingerId;
					touch.position = Input.touches[i].position;
					touch.phase = Input.touches[i].phase;
					touch.delta = Input.touches[i].deltaPosition;
					touch.touchCount = touchCount;
					touchDictionary.Add(""+touch.fingerId,touch);
				}
				if(i==0)
				{
					firstTouch = touch;
				}
			}
		}else if( isMouseDragging || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
		{
			touchCount = 1;
			if(touchDictionary.Count != 0)
			{
				Vector2 mousePosition = Input.mousePosition;
				firstTouch.delta = mousePosition - firstTouch.position;
			}else{
				firstTouch = new GenericTouch();
				touchDictionary.Add( ""+firstTouch.fingerId, firstTouch );
			}
			firstTouch.fingerId = 0;
			firstTouch.position = Input.mousePosition;
			if(Input.GetMouseButtonUp(0))
			{
				isMouseDragging = false;
				firstTouch.phase = TouchPhase.Ended;
				// On release, delta becomes the whole drag from mouseStart rather than the last
				// step: press at (100,100) and release at (160,90) gives (60,-10).
				firstTouch.delta = (Vector2)Input.mousePosition - mouseStart;
			}else if(isMouseDragging){
				firstTouch.phase = TouchPhase.Moved;
			}
			else if(Input.GetMouseButtonDown(0)){
				isMouseDragging = true;
				firstTouch.phase = TouchPhase.Began;
				mouseStart = Input.mousePosition;
				totalTouches++;
			}	
		}else{
			// With no touch and no mouse activity all records are dropped and firstTouch becomes
			// null, so readers must check it.
			touchDictionary.Clear();
			firstTouch = null;
		}
		// lastCount keeps the previous count, so the message is still sent on the update after
		// input stops and listeners can react to the release.
		if(touchCount>0 || lastCount > 0)
		{
			lastCount = touchCount;
			Messenger.Invoke("touch");	
		}
		
		touchCount = touchDictionary.Count;
	}
}
