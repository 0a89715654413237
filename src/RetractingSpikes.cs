/*
 * Slides spikes along local x over retractionTime, hiding them while an enemy is inside the
 * trigger and showing them after they attack or once the enemy leaves. CentralUpdate mirrors an
 * OffSwitch onto the collider, the optional magnet and isAwake. If no switch is set, it fetches a
 * gate switch by height. It also passes the hidden state to PassiveAggressor.blockDamage.
 */
using UnityEngine;

public class RetractingSpikes : CUMonoBehaviour
{
		public float retractionDistance;
		private float initialDistance;
		private Vector3 tmpVector;

		public float retractionTime;
		public Transform retracableSpikes;
		public Collider magnet;         //Optional.
	
		private Timer retract;
		private bool hide;
		
		private Collider hideObject;
		public OffSwitch offswitch;
		private new Collider collider;
		
		private DangerousObstacle obstacle;
		private PassiveAggressor aggressor;
	
		private void Start ()
		{
				retract.Countdown(retractionTime);
				// Example: a start x of 1 and a retractionDistance of 2 give 3; the spikes then
				// move GetPercent times 2 from 3, upward while hiding and downward otherwise.
				initialDistance = retracableSpikes.localPosition.x + retractionDistance;
				tmpVector = retracableSpikes.localPosition;
				
				aggressor = GetComponent("PassiveAggressor") as PassiveAggressor;
				obstacle = GetComponent("DangerousObstacle") as DangerousObstacle;
				obstacle.attackPack.attackDir.x = 5.0f - transform.position.x;
				
				collider = GetComponent<Collider>();
				
				hide = true;
				// Starts hidden, with the timer reset.
				retract.Reset();
		}
		public override void WakeUp()
		{
				isAwake = !offswitch.OFF;
		}
		public override void CentralUpdate(float dt)
		{
				// A missing switch is replaced with the vertical gate switch at the aggressor's
				// height.
				if(!offswitch){
						offswitch = SharedInfo.verticalGating.GetGateOffSwitch(aggressor.myTransform.position.y);
				}
				
				// Colliders are only written when they differ from the switch state. The magnet
				// also stays off while an enemy hides the spikes.
				if(collider.enabled != !offswitch.OFF || (magnet != null && magnet.enabled != (!offswitch.OFF && hideObject == null))){
						collider.enabled = !offswitch.OFF;			
						if(magnet != null){
								magnet.enabled = !offswitch.OFF && hideObject == null;
						}				
						isAwake = !offswitch.OFF;
				}				
				if(offswitch.OFF){return;}
			
				if(obstacle.DidAttack()){
						hide = false;
						retract.Reset();
				}
				
				if(retract.isRunning){
						// While an enemy hides the spikes, the timer is frozen, so they hold their
						// position.
						if(hideObject == null){
								retract.RunEnd(dt);
						}	//If no hide object then timer will end

						if(!hide){
								tmpVector.x = initialDistance - retract.GetPercent() * retractionDistance;
						}else{
								tmpVector.x = initialDistance + retract.GetPercent() * retractionDistance;
						}
						retracableSpikes.localPosition = tmpVector;
				}else if(!offswitch.OFF){
						hide = false;
				}
							
				aggressor.blockDamage = hide;
		}
		
		private void OnTriggerEnter(Collider other)
		{
				if(other.CompareTag("Enemy")){				
						hideObject = other;
						hide = true;
						retract.Reset();

						if(magnet != null && magnet.enabled){
								magnet.enabled = false;
						}	
				}		
		}
		private void OnTriggerExit(Collider other)
		{
				if(other.CompareTag("Enemy") && hideObject == other){				
						hide = false;
						hideObject = null;
						retract.Reset();

						if(magnet != null && !magnet.enabled){
								magnet.enabled = true;
						}	
				}	
		}
}
