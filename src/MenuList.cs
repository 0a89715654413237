/*
 * A menu that slides between an active and a passive anchor and recolors its entries. SetActive
 * gives all entries the neutral material, and SetPassive marks entry idx active and the rest
 * passive. Each switch starts a 0.4 s timer that CentralUpdate uses to move menuSpace between the
 * anchors. EndTransition snaps the menu to the final anchor and enables enableOnPassive only while
 * passive.
 */
using UnityEngine;

public class MenuList : CUMonoBehaviour
{	
	public MeshRenderer[] menuText = null;
	Collider[] menuColliders = null;
	
	public Material activeMaterial = null;
	public Material passiveMaterial = null;
	public Material neutralMaterial = null;
	
	public int activeText;
	
	float transitionTime = 0.4f;
	Timer transition = new Timer();
	
	public Transform activeSpace;
	public Transform passiveSpace;
	
	public Transform menuSpace;
	
	public bool passive = false;
	
	public bool disableLevelBrokerOnActive = false;
	
	public bool hideMenuOnPassive = false;
	
	public Collider enableOnPassive;
	
	void Start()
	{	menuColliders = new Collider[menuText.Length];
		
		for(int i=0; i<menuText.Length; ++i)
			menuColliders[i] = menuText[i].collider;
		
		// Both setters return before starting a timer because passive already matches, so Start
		// places the menu directly through EndTransition.
		if(!passive)
			SetActive();
		else
			SetPassive(-1);
		
		EndTransition();
		
		if(enableOnPassive != null)
			enableOnPassive.enabled = passive;
	}
	
	public override void CentralUpdate(float dt)
	{	if(transition.isRunning)
		{	if(transition.RunEnd(dt))
			{	EndTransition();
			}
			else
			{	float p = transition.GetPercent();

				// Inverting p lets the one formula run in both directions, for example p = 0.3
				// when becoming passive gives 0.7 passive plus 0.3 active.
				if(passive)
					p = 1.0f - p;
					
				menuSpace.position = passiveSpace.position * p + activeSpace.position * (1.0f - p);
			}
		}
	}
	
	public void EndTransition()
	{	transition.End();
	
		if(passive)
			menuSpace.position = passiveSpace.position;
		else
			menuSpace.position = activeSpace.position;
			
		
		if(enableOnPassive != null)
			enableOnPassive.enabled = passive;
	}
	
	public void SetActive()
	{	activeText = -1;
	
		for(int i=0; i<menuText.Length; ++i)
		{	if(neutralMaterial != null)
				menuText[i].sharedMaterial = neutralMaterial;
		}
	
		if(!passive)
			return;
		
		transition.Countdown(transitionTime);
		
		passive = false;
		
		// When flagged, becoming active freezes the level's broker and becoming passive activates
		// it; SharedInfo.levelSettings must exist then.
		if(disableLevelBrokerOnActive)
			SharedInfo.levelSettings.FreezeBroker();
	}
	
	public void SetPassive(int idx)
	{	activeText = idx;
	
		for(int i=0; i<menuText.Length; ++i)
		{	if(activeMaterial != null)
			{	if(i != activeText)
					menuText[i].sharedMaterial = passiveMaterial;
				else
					menuText[i].sharedMaterial = activeMaterial;
			}
		}
			
		if(passive)
			return;
		
		transition.Countdown(transitionTime);
		
		passive = true;
		
		if(disableLevelBrokerOnActive)
			SharedInfo.levelSettings.ActivateBroker();
	}
}
