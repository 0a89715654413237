/*
 * Scales a user-interface object up toward goalSize while it is selected, and back to its starting
 * scale otherwise. Selection lasts one update unless Selected keeps arriving or Activated's 0.5 s
 * timer is running; once neither holds, CentralUpdate clears it.
 */
using UnityEngine;

public class BounceGrow : CUMonoBehaviour, UserInterfaceListener
{
	private bool 			isSelected = false;
	private float 			isSize = 0;
	private float 			currentSize = 1;
	public 	float 			goalSize = 1.2f;
	private float 			scaleMod	= 1;
	public  float 			speed = 1;
	private Transform		myTransform;
	private Timer			activated;
	
	void Start()
	{
		UserInterfaceItem.ListenToSelf( gameObject, this );
		// The original x scale is the base for all three axes, so an object at 2 reaches 2.4 with
		// the default goalSize of 1.2.
		scaleMod = transform.localScale.x;
		myTransform = transform;
	}
	
	public void Activated(int idx)
	{
		activated.Countdown(0.5f);
		isSelected=true;
	}
	
	public void Selected(int idx)
	{
		isSelected=true;
	}
	
	public bool isBlockable()
	{
		return false;
	}

	public override void CentralUpdate( float dt )
	{
		if(isSelected)
		{
			if(currentSize < goalSize)
			{
				currentSize+=Time.deltaTime * speed;
			}
			if(currentSize > goalSize)
			{
				currentSize=goalSize;
			}
		}else{
			if(currentSize > 1)
			{
				currentSize-=Time.deltaTime * speed;
			}
			if(currentSize < 1)
			{
				currentSize=1;
			}
		}
		// isSize starts at 0, so the first update always writes the scale; after that the
		// transform is only touched while the size changes.
		if(isSize != currentSize && myTransform != null)
		{
			myTransform.localScale = new Vector3(currentSize*scaleMod, currentSize*scaleMod, currentSize*scaleMod );
			isSize = currentSize;
		}
		
		
		if(activated.isRunning)
		{
			activated.RunEnd(dt);
		}else{
			isSelected = false;
		}
	}
}
