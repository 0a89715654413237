/*
 * Shows loading tips that slide in and out in step with the loading fader's transition. The
 * fader's loadingWait message selects a long tip by an index from NonRepeatingRandom, and
 * loading:end slides the shown tip out. The Select methods and ShowBlankTip hide every tip, enable
 * at most one, and mark it to slide in. Update then interpolates between the hide and show anchors
 * using the transition's percentage and settles the result when the transition stops.
 */
using UnityEngine;

public class LoadingTips : MonoBehaviour
{	//Child object of LoadingMenu
	//Holds a bunch of tips

	public GameObject[] shortTips;
	public GameObject[] longTips;
	public GameObject text;

	NonRepeatingRandom randomShort = null;
	NonRepeatingRandom randomLong = null;
	LoadingFader fader = null;
	bool showTips = false;
	bool running = false;
  
    public Transform hide;
    public Transform show;
    public Transform myTransform;
  
	void Start () 
	{	myTransform = transform;
        HideTips();
        
		randomShort = new NonRepeatingRandom();
		randomShort.SetSize(shortTips.Length);
		
		randomLong = new NonRepeatingRandom();
		randomLong.SetSize(longTips.Length);
		
		fader = LoadingFader.GetFader();
			
		Messenger<int>.AddListener("loading:begin", LoadingBegin);
		Messenger.AddListener("loading:end", LoadingEnd);
		Messenger.AddListener("loadingWait", LoadingWait);
	}
  
	void OnDestroy()
	{	Messenger<int>.RemoveListener("loading:begin", LoadingBegin);
		Messenger.RemoveListener("loading:end", LoadingEnd);
		Messenger.RemoveListener("loadingWait", LoadingWait);
	}
	
	void LoadingWait()
	{	RandomLong();
	}
	
	void LoadingEnd()
	{	HideShownTip();
	}

	public virtual void LoadingBegin(int level)
	{	
	}

	public void HideTips()
	{	HideAllTips();
	}

	public void RandomLong()
	{	SelectLongTip(randomLong.GetNext());
	}
	
	public void RandomShort()
	{	SelectShortTip(randomShort.GetNext());

    }
	
	public void SelectShortTip(int tip)
	{	HideAllTips();
		
		// An index outside the array enables nothing, which leaves a blank tip sliding in.
		for(int i=0; i<shortTips.Length; ++i)
		{	if(i == tip)
				shortTips[i].SetActiveRecursively(true);
		}
		
		showTips = true;
		running = true;
	}
    
	public void SelectLongTip(int tip)
	{	HideAllTips();
		
		for(int i=0; i<longTips.Length; ++i)
		{	if(i == tip)
				longTips[i].SetActiveRecursively(true);
		}
		
		showTips = true;
		running = true;
	}
	
	public void ShowBlankTip()
	{	HideAllTips();
		showTips = true;
		running = true;
	}
	
	public void HideAllTips()
	{	for(int i=0; i<longTips.Length; ++i)
			longTips[i].SetActiveRecursively(false);
			
		for(int i=0; i<shortTips.Length; ++i)
			shortTips[i].SetActiveRecursively(false);
			
		showTips = false;
	}
	
	/// <summary>
	/// Leaves the tip enabled so Update can slide it out; tips are deactivated only once the
	/// transition stops.
	/// </summary>
	public void HideShownTip()
	{	showTips = false;
		running = true;
	}
  
    /// <summary>
    /// With p the transition percentage, a tip being shown sits at hide*p + show*(1-p); for
    /// example, p = 0.25 gives a quarter hide and three quarters show. Hiding swaps the weights.
    /// </summary>
    public void Update()
	{	if(running)
		{	if(!fader.transition.life.isRunning)
			{	running = false;
				
				if(!showTips)
					HideAllTips();
				else
					myTransform.position = show.position;
			}
			else
			{	float p = fader.transition.life.GetPercent();
				
				if(showTips)
					myTransform.position = hide.position * p + show.position * (1.0f - p);
				else
					myTransform.position = hide.position * (1.0f - p) + show.position * p;
			}
		}
		else
		if(!running && fader.transition.life.isRunning)
		{	running = true;
		}
	}
}
