/*
 * Plays Bounce when attacked or, without an Attackable, while gripped and not already bouncing;
 * blockAttackClear leaves the attack flag set.
 */
using UnityEngine;

public class Stomp : CUMonoBehaviour {

	private Attackable attackable;
	private Gripable grip;
	public bool blockAttackClear;
	public Animation anim;

	void Start() {
		attackable = GetComponent(typeof(Attackable)) as Attackable;
		if(attackable == null){
			grip = GetComponent(typeof(Gripable)) as Gripable;
		}
	}

	public override void CentralUpdate(float dt) {
		if(attackable != null && attackable.gotAttack){
			if(!blockAttackClear){
			    attackable.gotAttack = false;
			}
			anim.Play("Bounce");
		}
		if(grip != null && grip.isGrip && !anim.IsPlaying("Bounce")){
			anim.Play("Bounce");
		}
	}
	
}
