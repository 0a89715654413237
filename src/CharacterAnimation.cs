/*
 * Animates the player model and its swappable eyes. EyeSwap pairs an eye renderer with its
 * expression type. CharacterAnimation registers itself in sharedSettings, listens for
 * customization and pedestal-rotation messages, and offers a Play method for each movement state.
 * Most Play methods return at once while the player is hidden. Shared flags link the calls: stomp
 * blocks the fly, apex and tuck clips until boost, grip, hurt or recover clears it. idleBlock
 * stops wall-idle variations during aiming and customization. Each frame, CentralUpdate runs the
 * eye blink, the wall-idle timer and the cancelMove follow.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ChangeEye keeps exactly one of these renderers enabled at a time.
/// </summary>
[System.Serializable]
public class EyeSwap
{
	public Renderer eye;
	public EyeTypes eyeType;
	
	public enum EyeTypes
	{
		CIRCLE,
		PILL,
		DEATH,
		EXLAM,
		HEARTS,
		ANGRY
	}
}

public class CharacterAnimation : CUMonoBehaviour
{
	public int bundleID;
	public Animation anim;
	/// <summary>
	/// cancelMove is moved to absolutePosition's world position every frame.
	/// </summary>
	public Transform absolutePosition, cancelMove;
	Transform myTransform;
	public Transform lookPivot;
	float currentAngle;
	/// <summary>
	/// While set, wall-grip idle variations are skipped; PlayAim and PlayCustomization set it, and
	/// PlayGrip and DoneCustomization clear it.
	/// </summary>
	bool idleBlock;
	Timer gripIdle;
	/// <summary>
	/// Set by tuck and stomp; while true, PlayApex, PlayFly and PlayTuck do nothing.
	/// </summary>
	bool stomp;
	/// <summary>
	/// While hidden, the blink timer is not advanced, so blinking cannot turn the eyes back on.
	/// </summary>
	bool hide;

	Timer blinkEye;
	int currentEye;
	/// <summary>
	/// True while the eyes are shut in the middle of a blink.
	/// </summary>
	bool blink;
	public EyeSwap[] eyes;

	/// <summary>
	/// Indices into eyes, filled in Start by type; a type with no entry keeps index 0.
	/// </summary>
	int eyeDeath, eyePill, eyeCircle, eyeAngry;
	public Animation eyeAnim;
	
	public RandomAnimation characterAttacks, rightIdles, leftIdles, death;
	
	public Renderer[] playerRenderer;
	public ParticleEmitter trail;
	
	public void EditRimColor (Color input)
	{
		// sharedMaterial changes the material asset itself, so every renderer that shares it takes
		// the new rim colour.
		playerRenderer [0].sharedMaterial.SetColor ("_RimColor", input);
	}
	
	void Awake ()
	{
		myTransform = transform;
		SharedInfo.sharedSettings.playerAnimation = this;
		if (trail == null) {
			// Without an assigned trail, the first ParticleEmitter found on this object or its
			// children is used.
			trail = GetComponentInChildren (typeof(ParticleEmitter)) as ParticleEmitter;
		}
	}
	
	// Listeners are added in OnEnable and removed in OnDisable, so re-enabling the object adds
	// them back.
	void OnEnable ()
	{
		Messenger<int>.AddListener ("customized", Customized);
		Messenger<bool>.AddListener ("customizedOn", CustomizedOn);		
		Messenger<float>.AddListener ("rotateBySwipe", PedestalRotate);		
	}
	
	void OnDisable ()
	{
		Messenger<int>.RemoveListener ("customized", Customized);
		Messenger<bool>.RemoveListener ("customizedOn", CustomizedOn);
		Messenger<float>.RemoveListener ("rotateBySwipe", PedestalRotate);
	}
	
	// Use this for initialization
	void Start ()
	{
		// If two entries share a type, the later index wins.
		for (int i=0; i<eyes.Length; i++) {
			if (eyes [i].eyeType == EyeSwap.EyeTypes.CIRCLE) {
				eyeCircle = i;
			} else if (eyes [i].eyeType == EyeSwap.EyeTypes.DEATH) {
				eyeDeath = i;
			} else if (eyes [i].eyeType == EyeSwap.EyeTypes.PILL) {
				eyePill = i;
			} else if (eyes [i].eyeType == EyeSwap.EyeTypes.ANGRY) {
				eyeAngry = i;
			}
		}
		ClearEyes ();
		// Start leaves every eye off. The first blink, after 0.5 to 1 s, starts a closed phase of
		// 0.2 s, so the pill eye first appears at its end.
		blinkEye.Countdown (Random.Range (0.5f, 1.0f));
		currentEye = eyePill;
	}
	
	/// <summary>
	/// Turning on plays the customization idle with replacement, shows the player and freezes the
	/// level broker. Turning off hands back to grip animation, resumes the broker and shows the
	/// pause menu if a game is running.
	/// </summary>
	public void CustomizedOn (bool isOn)
	{
		Debug.Log (name + " CustomizedOn " + isOn);
		if (isOn) {
			SharedInfo.sharedSettings.playerAnimation.PlayCustomization (true);
			SharedInfo.mainPlayerController.RenderEnabled (true);
			
			SharedInfo.levelSettings.FreezeBroker ();
		} else {
			SharedInfo.sharedSettings.playerAnimation.DoneCustomization ();
			SharedInfo.levelSettings.ActivateBroker ();
			if (SharedInfo.levelSettings.gameOn) {
				SharedInfo.sharedSettings.ShowPauseMenu (true);
			}
		}
	}
	
	public void Customized (int idx)
	{
		// Passing false keeps the animation state that was saved when customization opened.
		PlayCustomization (false);
		trail.enabled = false;
		EditRimColor (SharedInfo.levelSettings.playerRim);
		// Rebuilds playerRenderer from the children, keeping the first renderer that EditRimColor
		// writes to.
		RenderSearch ();
		
		if (SharedInfo.effectsMarket != null) {
			SharedInfo.effectsMarket.SpawnAtPosition (myTransform.position + new Vector3 (0, 1.2f, -0.5f), Effect.EffectType.SMOKE);
		}
	}
	
	public void ClearEyes ()
	{
		for (int i=0; i<eyes.Length; i++) {
			if (eyes [i].eye.enabled == true) {
				eyes [i].eye.enabled = false;
			}
		}
	}
	
	public void HideEyes ()
	{
		ClearEyes ();
		hide = true;
	}
	
	public void ShowEyes ()
	{
		ChangeEye (eyePill);
		hide = false;
	}

	/// <summary>
	/// Returns early if the eye is already visible. Otherwise it hides all eyes and shows this one,
	/// which becomes the eye a blink reopens.
	/// </summary>
	public void ChangeEye (int i)
	{
		if (eyes [i].eye.enabled == true) {
			return;
		}
		ClearEyes ();
		eyes [i].eye.enabled = true;
		currentEye = i;
	}
	
	// Update is called once per frame
	public override void CentralUpdate (float dt)
	{
		// A blink keeps the eyes shut for 0.2 s, then open for a random 0.5 to 2 s.
		if (!hide && blinkEye.RunEnd (dt)) {
			if (!blink) {
				ClearEyes ();
				blinkEye.Countdown (0.2f);
			} else {
				eyes [currentEye].eye.enabled = true;
				blinkEye.Countdown (Random.Range (0.5f, 2.0f));
			}
			blink = !blink;
		}
		if (!idleBlock && SharedInfo.mainPlayerController != null && SharedInfo.mainPlayerController.isGrip) {
			// For wall grips, the first idle variation comes 5 s after PlayGrip, then every 9 s.
			// Each plays a random idle and queues the base cling loop; floor and ceiling grips get
			// no variations.
			if (gripIdle.isRunning && gripIdle.RunEnd (dt)) {
				if (SharedInfo.mainPlayerController.gripType == GripType.RIGHT) {
					anim.Play (rightIdles.GetNextRandom ());
					anim.PlayQueued ("Wall_Cling_Right_Idle_D");
					gripIdle.Countdown (9);
				} else if (SharedInfo.mainPlayerController.gripType == GripType.LEFT) {
					anim.Play (leftIdles.GetNextRandom ());
					anim.PlayQueued ("Wall_Cling_Left_Idle_A");
					gripIdle.Countdown (9);
				}
			}
		}
		cancelMove.position = absolutePosition.position;
	}
	
	public void Pause ()
	{
		// Speed 0 on every state freezes all clips in place; UnPause sets each back to 1.
		foreach (AnimationState state in anim) {
			state.speed = 0;
		}
	}
	
	public void UnPause ()
	{
		foreach (AnimationState state in anim) {
			state.speed = 1;
		}
	}

	public void PlayCustomization (bool shouldReplace)
	{
		// idleBlock stays set until DoneCustomization clears it.
		idleBlock = true;
		if (shouldReplace && anim.isPlaying && !anim.IsPlaying ("Credits_Idle")) {
			// anim.clip is only the default clip, so the playing state is looked up by name.
			// Concatenating with string.Empty keeps a separate string value rather than reading
			// the state later.
			foreach (AnimationState state in anim) {
				if (anim.IsPlaying (state.name)) {
					SharedInfo.sharedSettings.pausedAnimState = string.Empty + state.name;
				}
			}
		}
		anim.Play ("Credits_Idle");
	}
	
	public void RenderSearch ()
	{
		// The first renderer is kept at index 0, and inactive children are included because the
		// search is called with true.
		Renderer tempR = playerRenderer [0];
		List< Renderer > list = new List<Renderer> ();
		list.AddRange (GetComponentsInChildren<MeshRenderer> (true));
		list.Insert (0, tempR);
		playerRenderer = list.ToArray ();
	}

	public void DoneCustomization ()
	{
		idleBlock = false;
		// The player controller picks the grip animation that fits its current state.
		SharedInfo.mainPlayerController.CheckGripAnimation ();
	}
	
	public void PlayBump (GripType typeIn)
	{
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		// The floor plays a compress clip right away and queues the floor cling; on walls the
		// cling is only queued, so the current clip finishes first. A ceiling grip plays nothing
		// here.
		if (typeIn == GripType.BOTTOM) {
			anim.Play ("Floor_Cling_Compress_Right");
			anim.PlayQueued ("Floor_Cling_Right");
		} else if (typeIn == GripType.RIGHT) {
			anim.PlayQueued ("Wall_Cling_Right");
		} else if (typeIn == GripType.LEFT) {
			anim.PlayQueued ("Wall_Cling_Left");
		}
	}
	
	public void PlayAim (Vector2 aim, GripType typeIn, bool drawSword)
	{		
		// idleBlock is set before the hidden check, so aiming suppresses idle variations even
		// while the player is hidden.
		idleBlock = true;
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		ChangeEye (eyePill);
		float x;
		if (typeIn == GripType.BOTTOM) {
			if (drawSword) {
				ChangeEye (eyeAngry);
			}
			// Vector2.Angle is unsigned (0 to 180), so the other side is mapped to 360 - x. Aim
			// (-1, 1) gives 45, then 315. Transform.Rotate adds to lookPivot's current rotation
			// rather than setting it.
			x = Vector2.Angle (Vector2.up, aim.normalized);
			if (aim.x < 0) {
				x = 360 - x;
			}
			lookPivot.Rotate (x, 0, 0);
		} else if (typeIn == GripType.RIGHT) {
			if (drawSword) {
				ChangeEye (eyeAngry);
			}
			// The right wall measures from the left direction and the left wall from the right;
			// both turn about z.
			x = Vector2.Angle (Vector2.right * -1, aim.normalized);
			if (aim.y < 0) {
				x = 360 - x;
			}
			lookPivot.Rotate (0, 0, x);
		} else if (typeIn == GripType.LEFT) {
			if (drawSword) {
				ChangeEye (eyeAngry);
			}
			x = Vector2.Angle (Vector2.right, aim.normalized);
			if (aim.y < 0) {
				x = 360 - x;
			}
			lookPivot.Rotate (0, 0, x);
		}
	}
	
	public void PlayApex ()
	{
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		if (stomp) {
			return;
		}
		
		// The glide is not restarted while it, or the hurt fall loop, is already playing.
		if (!anim.IsPlaying ("Fall_Glide_Left") && !anim.IsPlaying ("Hurt_Fall_Left_Loop")) {
			anim.CrossFade ("Fall_Glide_Left");
		}
	}
	
	public void PlayFly (Vector3 velocity)
	{
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		if (stomp) {
			return;
		}
		
		ChangeEye (eyePill);

		// Steep flight means straight up, or rising more than three times the horizontal speed:
		// (1, 4) gives 4, the centre loop. (-2, 3) gives 1.5 and falls to the rising clip. With x
		// and y both 0, 0/0 is NaN, so the glide plays.
		if ((velocity.x == 0 && velocity.y > 0) || (velocity.y / Mathf.Abs (velocity.x)) > 3) {
			anim.CrossFade ("Jump_Fly_Centre_Loop", 0.05f);
			absolutePosition.rotation = Quaternion.identity;
		} else if (velocity.y > 2) {
			anim.CrossFade ("Jump_Fly_Left_Loop", 0.05f);
		} else if (velocity.y < -2) {
			anim.CrossFade ("Boost_Down_Left", 0.05f);
		} else {
			anim.CrossFade ("Fall_Glide_Left", 0.05f);
		}
	}
	
	public void PlayBoost (bool isAttack, Vector3 velocity)
	{
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		ChangeEye (eyeCircle);
		stomp = false;
		
		// The quaternion y component ranges over -1 to 1, so resetting to identity clears any
		// leftward-facing turn.
		if (absolutePosition.rotation.y > 0) {
			absolutePosition.rotation = Quaternion.identity;
		}
		
		// Stop clears every running state, so the fly crossfade starts from nothing.
		anim.Stop ();
		
		Direction (velocity);

		PlayFly (velocity);
	}
	
	public void Direction (Vector3 velocity)
	{
		// Positive x velocity selects the turned rotation; zero or negative x resets to identity.
		if (velocity.x > 0) {
			// right
			if (absolutePosition.rotation.y < 180) {
				absolutePosition.rotation = new Quaternion (0, 180, 0, 0);
			}
		} else {
			// left
			if (absolutePosition.rotation.y > 0) {
				absolutePosition.rotation = Quaternion.identity;
			}
		}
	}
	
	public void PlayGrip (GripType typeIn)
	{
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		SharedInfo.mainPlayerController.gripHoldOffset = Vector3.zero;
		ChangeEye (eyePill);
		stomp = false;
		idleBlock = false;
		
		if (absolutePosition.rotation.y > 0) {
			absolutePosition.rotation = Quaternion.identity;
		}
		
		if (typeIn == GripType.BOTTOM) {
			anim.CrossFade ("Floor_Cling_Idle_A", 0.05f);
		} else if (typeIn == GripType.RIGHT) {
			anim.CrossFade ("Wall_Cling_Right_Idle_D", 0.05f);
			// Only wall grips start the 5 s timer for idle variations.
			gripIdle.Countdown (5);
		} else if (typeIn == GripType.LEFT) {
			anim.CrossFade ("Wall_Cling_Left_Idle_A", 0.05f);
			gripIdle.Countdown (5);
		} else if (typeIn == GripType.TOP) {
			anim.CrossFade ("Helicopter_Grab_Left", 0.05f);
		}
	}
	
	public void PlayHurt (Vector3 velocity)
	{		
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		ChangeEye (eyeDeath);
		stomp = false;
		Vector3 temp = velocity;
		// Mirroring x makes the hurt character face against its horizontal travel.
		temp.x *= -1;
		
		Direction (temp);
				
		anim.Play ("Hurt_Fall_Left_Loop");
	}
	
	public void PlayTuck (float y)
	{		
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		if (stomp) {
			return;
		}

		// Rising speed tucks the feet, otherwise the head. Setting stomp then blocks later tuck,
		// fly and apex clips.
		if (y > 0) {
			anim.CrossFade ("Feet_Tuck_Left");
		} else {
			anim.CrossFade ("Head_Tuck_Left");
		}
		
		stomp = true;
	}
	
	public void PlayDead ()
	{
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		absolutePosition.rotation = Quaternion.identity;
		ChangeEye (eyeDeath);
		// Plays a random death clip and the eye animation's default clip.
		anim.Play (death.GetNextRandom ());
		eyeAnim.Play ();
	}
	
	public void PlayStruggle ()
	{
		// This clip plays even while the player is hidden, since no check is made here.
		anim.Play ("Death_A");
	}
	
	public void PlayRecover ()
	{
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		stomp = false;
		
		anim.Play ("Recover_Stomp_Prep_Left");
	}
	
	public void RandomAttack ()
	{
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		ChangeEye (eyeCircle);
		anim.Play (characterAttacks.GetNextRandom ());
	}
	
	public void StompBoost (Vector3 velocity)
	{
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		Direction (velocity);
		
		// Only an exact zero vertical velocity counts as a stomp; any other value boosts.
		if (velocity.y == 0) {
			Stomp ();
		} else {
			anim.CrossFade ("Boost_Left", 0.05f);
		}
	}
	
	public void Stomp ()
	{
		if (SharedInfo.mainPlayerController.hidePlayer) {
			return;
		}
		
		anim.Play ("Attack_C_Left");
		stomp = true;
	}

	public void PedestalRotate (float pedestalAngle)
	{
		if (myTransform != null) {
			// Each swipe message adds its angle to the model's current turn about the up axis.
			myTransform.RotateAround (Vector3.up, pedestalAngle);
		}
	}
}
