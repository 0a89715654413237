/*
 * Drives the bow visuals from aimSlash while the player grips a surface. Aim scales the aim length
 * into a pull magnitude, records its peak, slides pullBack along local x and freezes the PullBack
 * clip. When the aim drops under 0.1, Release eases the pull back out and plays the Release clip.
 * SetGrip moves and turns the background and the slash to the grip surface. The magnitude and its
 * peak are shared with LaunchReady and with the grip-rest logic.
 */
using UnityEngine;

public class BowAim : CUMonoBehaviour
{
	public Transform background;
	float backAngle, backTmp;
	bool gripRest;
	Timer backFade;

	float magnitude, peakMagnitude;
	public Transform pullBack;
	public Renderer jump, attack;
	Vector3 pullBackHome;
	public float pullBackLength;
	Vector3 tmpVector;
	public NinjaSlash aimSlash;
	Transform slashTransform;
	public Animation bow;
	
	public Material colorChange, colorBack;
	/// <summary>
	/// These tints go to the _TintColor of colorChange: attack while aiming, rest after release.
	/// </summary>
	public Color activeColor = new Color (1, 1, 1, 1), restColor = new Color (1, 1, 1, 0), attackColor = new Color (1, 0, 0, 1);
	Color animColor;

	// Use this for initialization
	void Start ()
	{
		pullBackHome = pullBack.localPosition;
		animColor = restColor;
		slashTransform = aimSlash.transform;
	}

	void CheckLaunchReady ()
	{
		if (gripRest && LaunchReady ()) {
			GripRelease ();
		}
	}
	
	/// <summary>
	/// Ready while the pull is above half its peak; one eased back below that launches nothing
	/// when released.
	/// </summary>
	public bool LaunchReady ()
	{
		return magnitude > peakMagnitude / 2;
	}
	
	public override void CentralUpdate (float dt)
	{
		// Release keeps running after aiming stops while any pull is left. When not gripping, the
		// pull snaps home and the peak is cleared for the next aim.
		if (SharedInfo.mainPlayerController.isGrip && (aimSlash.isAiming || magnitude > 0)) {
			if (aimSlash.AimVector ().magnitude > 0.1f) {
				Aim (aimSlash.AimVector ());
			} else {
				Release (dt);
			}
		} else {
			pullBack.localPosition = pullBackHome;
			peakMagnitude = 0;
		}
	}
	
	public void Release (float dt)
	{
		if (magnitude < 0.1f) {
			return;
		}
		
		// The pull eases out at 7 units per second; from 1.8 at dt 0.02 it drops to 1.66.
		magnitude -= 7 * dt;
		
		if (magnitude < 0.1f) {
			tmpVector = pullBack.localPosition;
		}
		
		// As the pull falls, the offset past home grows: peak 1.8 and magnitude 0.9 give home.x -
		// 0.9 + 5.4, which is home.x + 4.5.
		tmpVector.x = pullBackHome.x - magnitude + 6 * (peakMagnitude - magnitude);
		pullBack.localPosition = tmpVector;
		
		if (bow != null && !bow.IsPlaying ("Release")) {
			bow.Play ("Release");
		}
		colorChange.SetColor ("_TintColor", restColor);
		CheckLaunchReady ();
	}
	
	public void Aim (Vector2 aimIn)
	{
		// Clamping to 3000 and scaling by 0.0006 caps the pull at 1.8; an aim length of 1000 gives
		// 0.6.
		magnitude = Mathf.Min (aimIn.magnitude, 3000);
		magnitude *= 0.0006f;
		if (magnitude > peakMagnitude) {
			peakMagnitude = magnitude;
		}
		
		tmpVector = pullBack.localPosition;
		tmpVector.x = pullBackHome.x - magnitude;
		pullBack.localPosition = tmpVector;
		
		if (bow != null) {
			if (!bow.IsPlaying ("PullBack")) {
				bow.Play ("PullBack");
				// Speed 0 holds the clip at its current frame instead of letting it play through.
				bow ["PullBack"].speed = 0;
			}
			// The attack icon shows only once the stick's charge timer has set chargeAttack; until
			// then the jump icon shows.
			if (!SharedInfo.stickControl.chargeAttack) {
				attack.enabled = false;
				jump.enabled = true;
			} else {
				attack.enabled = true;
				jump.enabled = false;
			}
		}
		colorChange.SetColor ("_TintColor", attackColor);
		CheckLaunchReady ();
	}
	
	public void SetGrip (GripType typeIn, Vector3 position)
	{
		if (background != null) {
			background.position = position;
		}
		slashTransform.position = position;
		
		// Grip rest starts only when the pull is under half its peak and no fade is running.
		// CheckLaunchReady later ends it through GripRelease once the pull is back above half.
		if (magnitude < peakMagnitude / 2 && !gripRest && !backFade.isRunning) {
			gripRest = true;
			backFade.Countdown (2);
		}
		
		Vector2 tmpX = Vector2.zero;
		if (typeIn == GripType.BOTTOM) {
			tmpX.y = 0.1f;
		} else if (typeIn == GripType.TOP) {
			tmpX.y = -0.1f;
		} else if (typeIn == GripType.LEFT) {
			tmpX.x = 0.1f;
		} else if (typeIn == GripType.RIGHT) {
			tmpX.x = -0.1f;
		}
		
		// The angle is converted from degrees to radians and made negative when x is positive.
		// BOTTOM gives 0, TOP gives pi, LEFT gives -pi/2 and RIGHT gives pi/2.
		backTmp = Vector2.Angle (Vector2.up, tmpX) / 180 * Mathf.PI;
		if (tmpX.x > 0) {
			backTmp *= -1;
		}
		if (background != null) {
			// Turning by the difference from the stored angle leaves the background at the
			// absolute angle for this grip, however many times SetGrip is called.
			background.RotateAroundLocal (Vector3.forward, backTmp - backAngle);
		}
		backAngle = backTmp;
		if (background != null) {
			// After placement and rotation, the background is lifted 0.5 in world y.
			background.position = new Vector3 (0, 0.5f, 0) + background.position;
		}
	}
	
	public void GripRelease ()
	{
		float backFadeTime = 0.05f;
		if (backFade.isRunning) {
			backFadeTime *= (1 - backFade.GetPercent ());
		}
		colorChange.SetColor ("_TintColor", restColor);
		gripRest = false;
	}
}
