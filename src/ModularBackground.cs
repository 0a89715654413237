/*
 * Builds a tall background from fixed Bottom and Top pieces plus a small pool of middle sections
 * that are moved along y as the camera climbs. Two sphere triggers sit on the lowest and highest
 * middle modules. A camera hit with id 0 moves the top section below; id 1 moves the bottom
 * section above. Every reposition sets hasUpdate, which GetUpdate reads and clears.
 */
using UnityEngine;

public class ModularBackground : MonoBehaviour, RemoteTriggerReciever
{
	public Transform[] 	MiddleSections;
	
	public Transform Top;
	public Transform Bottom;
	
	private Transform TopTrigger;
	private Transform BottomTrigger;
	public SphereCollider TopTriggerCollider;
	public SphereCollider BottomTriggerCollider;
	
	public float moduleHeight;
	public float backgroundHeight;
	public float backgroundStart;
	
	private int	totalModules;
	private int TopMiddle;
	private int BottomMiddle;
	
	private Vector3 tmpPosition;
	
	public bool	hasUpdate;
	
	
	
	private void Awake()
	{
		// Setup basic 
		TopTrigger = TopTriggerCollider.transform;
		BottomTrigger = BottomTriggerCollider.transform;
		
		TopTriggerCollider.radius = moduleHeight/2.0f;
		BottomTriggerCollider.radius = moduleHeight/2.0f;
		
		TopTriggerCollider.center = new Vector3(0.0f, (-moduleHeight/4.0f), 0.0f);
		BottomTriggerCollider.center = new Vector3(0.0f, (moduleHeight/4.0f), 0.0f);
		
		// E.g. a height of 100 with modules of 30 gives 4 modules: Bottom at 0, Top at 3, middles
		// between.
		totalModules = Mathf.CeilToInt(backgroundHeight / moduleHeight);
		
		UpdateY(Bottom, GetY(0));
		UpdateY(Top, GetY(totalModules-1));
		
		SpawnAtModule(0);
	}
	
	private void SpawnAtModule(int module)
	{
		// Module 0 belongs to Bottom, so middles start no lower than 1.
		BottomMiddle = module - (MiddleSections.Length/2);
		if(BottomMiddle < 1)
		{
			BottomMiddle = 1;	
		}
		
		// Update Modules
		for(int i = 0; i < MiddleSections.Length; i++)
		{
			UpdateY(MiddleSections[i], GetY(i + BottomMiddle));
		}
		
		// Set Top Middle
		TopMiddle = BottomMiddle + MiddleSections.Length - 1;
		
		//Set Triggers
		UpdateTriggers();
	}
	
	private float GetY(int moduleNum)
	{
		return backgroundStart + (moduleNum * moduleHeight);
	}
	
	private void UpdateY(Transform trans, float ypos)
	{
		tmpPosition = trans.position;
		tmpPosition.y = ypos;
		trans.position = tmpPosition;
		
		hasUpdate = true;
	}
	
	public bool GetUpdate()
	{
		bool tmpHasUpdate = hasUpdate;
		hasUpdate = false;
		return tmpHasUpdate;
	}
	
	public void RemoteTrigger(Collider other, int id)
	{
		if(!other.CompareTag("MainCamera"))
			return;
		
		if(id == 0)
		{
			//Move Top Piece to Bottom
			
			if(BottomMiddle == 1)
				return;
			
			// When laid out from module 1, module m is held by section (m-1) mod length; e.g. with
			// 3 sections, module 4 is section 0.
			UpdateY(MiddleSections[(TopMiddle-1) % MiddleSections.Length], GetY(BottomMiddle-1));
			
			BottomMiddle--;
			TopMiddle--;
		}
		else if(id == 1)
		{
			MoveUp();
		}
		
		UpdateTriggers();
	}
	
	public float HighestCollision()
	{
		return TopTrigger.position.y;
	}
	
	
	public void MoveUp()
	{
		// Stops once the highest middle sits just under Top.
		if(TopMiddle == totalModules-2)
			return;
		
		UpdateY(MiddleSections[(BottomMiddle-1) % MiddleSections.Length], GetY(TopMiddle+1));
		
		BottomMiddle++;
		TopMiddle++;
	
		UpdateTriggers();
	}
	
	private void UpdateTriggers()
	{
		// Move Bottom
		UpdateY(BottomTrigger, GetY(BottomMiddle));
		
		// Move Top
		UpdateY(TopTrigger, GetY(TopMiddle));
		
	}
}
