/*
 * Breaks an object once an attack reaches damageLimit. Each update consumes the Attackable's
 * attack flag, and a strong enough hit runs DestructableTrigger. If the ReActivateMe is still
 * active, that trigger plays sound and effect, bursts debris, deactivates the object and adds a
 * scoreboard point. Without an Attackable, the update does nothing.
 */
using UnityEngine;
public class Destructable : CUMonoBehaviour {
	
	private Attackable attackable;
	public Effect.EffectType effectType;
	public DebrisBurst.BurstType burstType;
	
	Transform myTransform;
	GameObject myObject;
	private ReActivateMe activateMe;
	
	public float damageLimit;
	public AudioEffect.AudioEffectType audioFX;
	Vector3 myPosition;
	bool ignoreMe;
	
	// Use this for initialization
	void Start () {
		activateMe = GetComponent<ReActivateMe>();
		attackable = (Attackable)GetComponent(typeof(Attackable));
		myTransform = transform;
		if(attackable == null) {
			ignoreMe = true;
		}
	}
	
	public override void CentralUpdate(float dt){
		if(!ignoreMe && attackable.gotAttack) {
			attackable.gotAttack = false;
			if(attackable.attackPack.damage >= damageLimit){
				attackable.AttackExecuted();
				DestructableTrigger();
			}
		}
	}
	
	public void DestructableTrigger() {
		if(activateMe != null && activateMe.myStatus){
			myPosition = myTransform.position;
			if(audioFX != AudioEffect.AudioEffectType.NONE){
				SharedInfo.audioMarket.PlayEffect(myPosition, audioFX);
			}
			Effect myEffect = SharedInfo.effectsMarket.SpawnAtPosition(myPosition, effectType);
			if(myEffect!=null){
				// The effect's x direction is (x-5)/5: an object at x 10 gets 1 and one at x 0
				// gets -1, pointing away from x 5.
				myEffect.SetForceRotation(new Vector3((5.0f-myPosition.x)/-5.0f,0,0));
				myEffect.SetEffectRotation(new Vector3((5.0f-myPosition.x)/-5.0f,0,0));
			}
			
			SharedInfo.debrisMarket.DebrisBurst(burstType , myPosition);
			activateMe.DeActivate();
			if(SharedInfo.scoreboard != null){
				SharedInfo.scoreboard.AddPoint(1);
			}
		}
	}

	public bool IsOn(){
		return(activateMe.myStatus);
	}
}
