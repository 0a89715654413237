/*
 * Tracks open or closed by flipping isOpen each time its event stops running, so the state
 * alternates with every push.
 */
using UnityEngine;

public class LoadingTransition : MonoBehaviour
{
    public bool running = false;
    public RomperEvent myEvent;
    
    //opened with  push in, closed with push out
    public bool isOpen = true;
    
	void Update () 
	{	if(myEvent.life.isRunning)
		{	if(!running)
			{	running = true;
			}
		}
		else
		if(running)
		{	running = false;
			isOpen = !isOpen;
		}
	}
	
	public virtual bool IsOpen()
	{	return this.isOpen;
	}
}
