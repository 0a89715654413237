/*
 * A pooled visual effect. SpawnInSpace moves it into place, starts its life timer and fires its
 * optional light steal, camera shake, hurt box and sound. UpdateEffect then triggers each particle
 * and nested sub-effect once its trigger time has passed. Kill or KillEffect parks it at y = -20
 * and clears every sub-effect. StartUp runs lazily on the first spawn, preload or update. Clear
 * and UpdateEffect walk the particles and nested arrays as one sequence through the shared
 * subGroup and subGroupType fields.
 */
using UnityEngine;

public class Effect : CUMonoBehaviour
{	
	public enum EffectType{
		MANUAL, NESTED,
		EXPLOSION, CANNON,
		SWORD, GOOMBA, LIFE, DEATH, 
		SPARKS, COIN, BUMP, SMOKE, WALLJUMP, CANNON_FACING,
		STOMP_BOMB, OIL_SPILL, JET_SON, SMOKE_SMALL, SPLASH,
		HIT, SHADOW, //20
		NONE
	};
	public EffectType type;
	
	//SubEffect Definition
	public Transform folder;
	public Transform myTransform;
	public Timer life;
	private Vector3 tmp;
	public float lifeLength = 0.3f;
	public bool oneShot = true;
	
	public float zPosition;
	public float yRotation;
	
	public AudioEffect.AudioEffectType audioEffect;
	public bool doesSlowMo;
	public bool doesCameraShake;
	public bool doesStealLight;
	
	public Light effectLight;
	
	enum SubGroupType{
		DONE,
		PARTICLES,
		NESTED,
		SPRITES
	}
	/// <summary>
	/// Cursor over the particles array and then the nested array; it is meaningful only inside the
	/// loops of Clear and UpdateEffect.
	/// </summary>
	private SubGroupType subGroupType; //default = done
	private SubEffect[] subGroup;
	
	//Specific SubEffect types
	public SubEffectParticle[] particles;
	public SubEffectNested[] nested;
	
	public Transform hurtBox;
	private GameObject hurtBoxObject;
	public float hurtBoxScale;
	public bool releaseGrip;
	
	public bool dontStop;
	
	public bool runTest;
	private Vector3 testLocation;
	private Timer testTimer;
	private bool didStartUp;
	
	// Use this for initialization
	void Start () 
	{
		myTransform = transform; folder = myTransform.parent;
		isAwake = false;
		if(hurtBox != null)
			hurtBoxObject = hurtBox.gameObject;
	}
	
	/// <summary>
	/// Calls Start itself so that the cached transform exists even if Unity's Start has not run
	/// yet. It then prepares each particle and clears all sub-effects, and in test mode it spawns
	/// at the current position.
	/// </summary>
	void StartUp()
	{
		Start();
		didStartUp = true;
		foreach (SubEffectParticle currentEffect in particles) {
			currentEffect.StartUp();
		}
		
		Clear();
		
		if(runTest){
			SpawnInSpace(myTransform.position);
		}
	}
	
	/// <summary>
	/// Places the effect and starts its timer like SpawnInSpace, but fires no light, shake, hurt
	/// box or audio.
	/// </summary>
	public void Preload(Vector3 positionIn) { 
		if(!didStartUp)
			StartUp();
		isAwake = true;
		tmp = positionIn;
		myTransform.position = tmp;
		myTransform.rotation = Quaternion.identity;
		life.Countdown(lifeLength);
	}
	
	public void SpawnInSpace(Vector3 positionIn)
	{
		if(!didStartUp)
			StartUp();
		isAwake = true;
		tmp = positionIn;
		myTransform.position = tmp;
		myTransform.rotation = Quaternion.identity;
		life.Countdown(lifeLength);
		if(doesStealLight){
			SharedInfo.singleLight.enabled = false;
			effectLight.enabled = true;
			SharedInfo.tintManager.Effect();
		}
		if(doesCameraShake)
			SharedInfo.cameraScrolling.ShakeCamera(0.3f, 3.0f);
		if(hurtBox != null)
			hurtBoxObject.active = true;
		if(audioEffect != AudioEffect.AudioEffectType.NONE)
			SharedInfo.audioMarket.PlayEffect(myTransform.position, audioEffect);
	}
	
	//usually called by either the oneshot particle or timer 
	//	(if it runs out while particles are still shooting)
	public virtual void Kill() 
	{
		testLocation = myTransform.position;
		KillEffect();
		// Restores normal time scale, undoing the 0.7 slow motion that UpdateEffect sets on every
		// frame when doesSlowMo is on.
		SharedInfo.centralUpdate.SetTimeScale(1.0f, name +" effect");
		if(doesStealLight){
			SharedInfo.singleLight.enabled = true;
			effectLight.enabled = false;
			SharedInfo.tintManager.Reset();
		}
		// In test mode, arms testTimer so that UpdateEffect respawns the effect at the same spot
		// after lifeLength.
		if(runTest)
			testTimer.Countdown(lifeLength);
	}
	
	//keeps all non-auto-generated code away from UpdateEffect
	public void KillEffect()
	{
		// Does nothing while myTransform is unset, such as before Start.
		if(myTransform == null)
			return;
		
		if(doesStealLight){
			SharedInfo.tintManager.Reset();
			SharedInfo.singleLight.enabled = true;
			effectLight.enabled = false;
			SharedInfo.singleLight.intensity = SharedInfo.singleLightIntensity;
		}
		
		isAwake = false;
		if(folder != null){
			// Parks the effect below view; with a folder it is also re-parented under the parent
			// recorded in Start.
			myTransform.position = new Vector3(0,-20,0);
			myTransform.parent = folder;
		}else{
			myTransform.position = new Vector3(0,-20,0);
		}
		
		Clear();
	}
	
	public void Clear(){
		subGroup = particles;
		subGroupType = SubGroupType.PARTICLES;
		// Advances PARTICLES to NESTED to DONE after each array, so Clear runs once on every
		// sub-effect.
		while(subGroupType != SubGroupType.DONE){
			foreach (SubEffect currentEffect in subGroup) {
				currentEffect.Clear();
			}
			if(subGroupType == SubGroupType.PARTICLES){
				subGroup = nested;
				subGroupType = SubGroupType.NESTED;
			}else if(subGroupType == SubGroupType.NESTED){
				subGroup = null;
				subGroupType = SubGroupType.DONE;
			}
		}
	}
	
	public void UpdateEffect(float dt)
	{
		// Runs before the isAwake check so that a sleeping test effect can respawn.
		if(runTest && testTimer.isRunning && testTimer.RunEnd(dt)){
			SpawnInSpace(testLocation);
		}
		if(!isAwake)
			return;
		if(life.isRunning)
		{	
			if(doesSlowMo)
				SharedInfo.centralUpdate.SetTimeScale(0.7f, name +"effect");
			// With dontStop, the timer restarts instead of killing the effect, so it loops until
			// it is killed from outside.
			if(life.RunEnd(dt)){
				if(!dontStop){
					Kill();
					return;
				}
				else{
					life.Reset();
				}
			}
			
			float percent = life.GetPercent();
			
			// Below percent 0.5, the main light returns with a rising intensity: percent 0.4 gives
			// 0.2 of the stored intensity and 0.1 gives 0.8.
			if(doesStealLight && percent <0.5f){
				SharedInfo.tintManager.Reset();
				SharedInfo.singleLight.enabled = true;
				effectLight.enabled = false;
				SharedInfo.singleLight.intensity = SharedInfo.singleLightIntensity * (0.5f-percent)*2;
			}
			if(hurtBox != null && hurtBoxScale != 1.0f){
				// The hurt box is switched off below percent 0.6; at or above it, scale =
				// percent*hurtBoxScale, so 0.8 with a hurtBoxScale of 2 gives 1.6. None of this
				// runs when hurtBoxScale is exactly 1.
				float burstPercent = 0.6f;
				if(percent < burstPercent)
					hurtBoxObject.active = false;
				else{
					float scale = percent * hurtBoxScale;
					hurtBox.localScale = new Vector3(scale, scale, scale);
				}
			}
			
			subGroup = particles;
			subGroupType = SubGroupType.PARTICLES;
			while(subGroupType != SubGroupType.DONE){
				foreach (SubEffect currentEffect in subGroup) {
					// In oneShot mode, a particle that has already triggered gets emission turned
					// off on later updates, leaving only its single burst.
					if(subGroupType == SubGroupType.PARTICLES && oneShot){
						if(((SubEffectParticle)currentEffect).HasTriggered())
							((SubEffectParticle)currentEffect).EmitOff();
					}
					// Each sub-effect fires once, when life.start - life.current exceeds its
					// TriggerTime; HasTriggered blocks repeats until Clear.
					if(!currentEffect.HasTriggered() && 
						life.start - life.current > currentEffect.TriggerTime())
						currentEffect.Trigger(myTransform);
				}
				if(subGroupType == SubGroupType.PARTICLES){
					subGroup = nested;
					subGroupType = SubGroupType.NESTED;
				}else if(subGroupType == SubGroupType.NESTED){
					subGroup = null;
					subGroupType = SubGroupType.DONE;
				}
			}
			
			// Adds yRotation degrees on each update, so the spin rate follows the update rate.
			if(yRotation > 0)
				myTransform.Rotate(0, yRotation, 0);
		}
	}
	
	/// <summary>
	/// For a direction nearly in the XY plane (|z| &lt; 0.1), it rolls about z by the angle from
	/// +x, using 360 minus that angle when pointing down; e.g. (0,-1,0) gives 270. Otherwise it
	/// yaws from the back axis and pitches about x. The turn is relative to the current rotation,
	/// which SpawnInSpace resets to identity.
	/// </summary>
	public void SetEffectRotation(Vector3 forRot)
	{
		if(Mathf.Abs(forRot.z) < 0.1f){
			float rotation = Vector3.Angle(Vector3.right, forRot);
			if(forRot.y < 0)
				rotation = 360-rotation; 
			myTransform.Rotate(0, 0, rotation);
			
		}else{
			Vector3 vertical = forRot;
			vertical.y = 0;
			float rotation = Vector3.Angle(Vector3.back, vertical);
			if(forRot.x > 0)
				rotation = 360-rotation;
			vertical = forRot;
			vertical.z = 0;
			float vertRotation = Vector3.Angle(Vector3.back, forRot);
			if(forRot.y < 0)
				vertRotation = 360-vertRotation;
			myTransform.Rotate(vertRotation, rotation,0);
		}
	}
	
	public void SetForceRotation(Vector3 forRot)
	{
		foreach( SubEffectParticle currParticle in particles)
		{
			currParticle.SetRotation(forRot);
		}
	}
	
	public override void WakeUp () {}
	public override void CentralUpdate(float dt)
	{
		if(!didStartUp)
			StartUp();
		UpdateEffect(dt);
	}
}
