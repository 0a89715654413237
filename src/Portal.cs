/*
 * Teleports the player, and breakables that can pass through, from portalIn to portalOut. The
 * player is hidden at the exit, and after timeDelay CentralUpdate boosts them out with
 * velocityOut. velocityOut is four times the offset from portalOut to targetOut and is recomputed
 * each update when isDynamic is set.
 */
using UnityEngine;

public class Portal : CUMonoBehaviour, RemoteTriggerReciever
{
	Transform myTransform;
	
	public float timeDelay = 0.5f;
	
	public Transform portalIn;
	public Transform portalOut;
	public Transform targetOut;
	private Vector3 velocityOut;
	
	public bool isDynamic;
	
	public Gate gateTrigger;
	
	Vector3 tmpV;
	
	FallingBreakable[] breakables;
	
	Timer travelTime;
	
	
	void Start ()
	{
		myTransform = transform;
		
		breakables = FindObjectsOfType(typeof(FallingBreakable)) as FallingBreakable[];
		
		if(portalOut != null)
		{
			// E.g. targetOut 2 units right of portalOut gives (8, 0, 0).
			velocityOut = (targetOut.position - portalOut.position) * 4.0f;
		}
	}
	
	public void RemoteTrigger(Collider other, int id)
	{
		// Unless Activated
		if(myTransform == null)
			return;
			
		if(travelTime.isRunning == true)
		{
			return;
		}
		
		if (other.CompareTag("Player"))
		{
			if(gateTrigger == null)
			{
				SharedInfo.mainPlayerController.Hide(portalOut.position);

				SharedInfo.effectsMarket.SpawnAtPosition(portalIn.position, Effect.EffectType.SMOKE);
				SharedInfo.audioMarket.PlayEffect(portalIn.position, AudioEffect.AudioEffectType.SMOKE);
				
				travelTime.Countdown(timeDelay);
			}
		}
		else if(other.CompareTag("Enemy") || other.CompareTag("Attackable"))
		{
			Vector3 otherPosition = other.transform.position;
			
			foreach(FallingBreakable breakable in breakables)
			{
				// Identifies the breakable whose transform sits exactly at the colliding object's
				// position.
				if((otherPosition - breakable.myTransform.position).magnitude == 0)
				{
					// When a gate is set, destroy-on-portal breakables open it using the player's
					// collider instead of travelling.
					if(breakable.destroyOnPortal == true && gateTrigger != null)
					{
						// Trigger
						gateTrigger.RemoteTrigger(SharedInfo.mainPlayerController.collider, id);
						// Destroy
						breakable.PortalDestory();
					}
					else
					{
						tmpV = portalOut.position;
						// Non-destroyable breakables exit at depth -0.85; the others keep their
						// own z.
						if(breakable.destroyOnPortal == false)
						{
							tmpV.z = -0.85f;
						}
						else
						{
							tmpV.z = breakable.myTransform.position.z;
						}
						
						SharedInfo.effectsMarket.SpawnAtPosition(portalIn.position, Effect.EffectType.SMOKE);
						SharedInfo.audioMarket.PlayEffect(portalIn.position, AudioEffect.AudioEffectType.SMOKE);
					}

					breakable.Portal(tmpV, velocityOut);
				}
			}
		}
	}
	
	public override void CentralUpdate(float dt)
	{
		if(isDynamic == true)
		{
			velocityOut = (targetOut.position - portalOut.position) * 4.0f;
		}
		
		if(travelTime.isRunning == true && travelTime.RunEnd(dt))
		{
			//out
			SharedInfo.mainPlayerController.BoostFromPortal(portalOut.position, velocityOut);
			SharedInfo.effectsMarket.SpawnAtPosition(portalOut.position, Effect.EffectType.SMOKE);
			SharedInfo.audioMarket.PlayEffect(portalIn.position, AudioEffect.AudioEffectType.SMOKE);
		}
	}
}
