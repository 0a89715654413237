/*
 * MenuAction is a base whose Action receives a popup's yes/no result.
 */
using UnityEngine;

public class MenuAction : MonoBehaviour
{	
	public virtual void Action(bool result)
	{	
	}
}

/// <summary>
/// Slides a popup between hide and show anchors over transitionTime while keeping its own z. Show
/// turns on the optional trigger camera and broker before sliding in. Hide slides out, and the
/// camera and broker are turned off only when that slide finishes. Update drives the timer each
/// frame.
/// </summary>
public class MenuTemplate : MonoBehaviour
{
	public Transform myTransform;
    public Transform hide;
    public Transform show;
	
	public bool showMe = false;
	
	public float transitionTime = 0.5f;
	public Timer transition;
	
	public Camera triggerCamera;
	public InterfaceBroker triggerBroker;

	void Awake()
	{	if(myTransform == null)
			myTransform = transform;
	
		// A trigger camera requires a trigger broker, since both are switched together.
		if(triggerCamera != null)
		{	triggerCamera.enabled = false;
			triggerCamera.gameObject.active = false;
			triggerBroker.Activate(false);
		}
	}

	/// <summary>
	/// Calls made while already hidden, or already shown for Show, are ignored.
	/// </summary>
	public void Hide()
	{	if(!showMe)
			return;
	
		showMe = false;
		transition.Countdown(transitionTime);
	}
	
	public virtual void PreShow()
	{	
	}
	
	public virtual void Show()
	{	if(showMe)
			return;
	
		if(triggerCamera != null)
		{	triggerCamera.enabled = true;
			triggerCamera.gameObject.active = true;
			triggerBroker.Activate(true);
		}
		
		PreShow();
		
		showMe = true;
		transition.Countdown(transitionTime);
	}
	
	void Update()
	{	UpdateVisibility();
	}
	
	public void UpdateVisibility()
	{	if(transition.isRunning)
		{	if(transition.RunEnd(Time.deltaTime))
			{	Vector3 p;
				if(showMe)
					p = show.position;
				else
				{	p = hide.position;
					
					if(triggerCamera != null)
					{	triggerCamera.enabled = false;
						triggerCamera.gameObject.active = false;
						triggerBroker.Activate(false);
					}
				}
				
				p.z = myTransform.position.z;
				myTransform.position = p;
			}
			else
			{	float p = transition.GetPercent();
				
				if(!showMe)
					p = 1.0f - p;
			
				Vector3 r = hide.position * p + show.position * (1.0f - p);
				r.z = myTransform.position.z;
				myTransform.position = r;
			}
		}
	}
}
