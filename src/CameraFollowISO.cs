/*
 * Follows a target with a spring-like lerp toward a goal whose x and z come from fixed offsets,
 * adding timed look-at focus, death pauses, vertical shake and eased rotation toward goalEulers.
 * Awake registers the camera globally and Start resets pause and zoom state. CentralUpdate then
 * recomputes the goal through GetGoalPosition, applies catch-up, shake and rotation, and lets
 * springiness recover. LookAt and DeathPause start timers and set waitForCamera, which the update
 * clears once the camera is within 6 units of its goal.
 */
using UnityEngine;

public class CameraFollowISO : CUMonoBehaviour, ActionCamera {
	public Transform target;
	public float distance;
	public float springiness;
	public float defaultSpringiness = 3f;
	Vector3	goalPosition;
	public float heightOffsetUp;
	public float heightOffsetDown;
	float	heightOffset;
	public float distanceModifier;
	public float distanceHome;
	private float		distanceModifierDefault;
	public float xOffset;
	public float velocityLookAhead = .15f;
	public Vector2 maxLookAhead = new Vector2(3,3);
	public float maxStartDistanceFromGoal = 50;
	public Vector3 tmpPosition;
	public Transform myTransform;
	Timer lookAt;
	public Transform lookAtTransform;
	bool lookAtExlusive;
	bool timeScale;
	public bool waitForCamera;
	float goalResolution;
	public Camera[] editAspect;
	public Vector3 offsetVector;
	float shakeTime;
	float shakeAmplitude;
	Vector3 cameraShakeValue;
	bool inZoom;
	Timer deathPause;
	public Vector3 goalEulers;
	Vector3 tmpEulers;
	public bool nonPlayerTarget;
	public bool staticDistance;
	ModularBackground bgModules;
	bool bgModuleCheck;
	AudioListener myListener;
	bool checkStart;
	
	/// <summary>
	/// Runs before Start, registering this as SharedInfo.cameraScrolling and its Camera as the main
	/// camera; the listener falls back to one in a child.
	/// </summary>
	void Awake() {
		SharedInfo.cameraScrolling = this;
		SharedInfo.mainCamera = GetComponent("Camera") as Camera;
		myTransform = transform;
		myListener = GetComponent("AudioListener") as AudioListener;
		if (myListener == null)
			myListener = GetComponentInChildren(typeof(AudioListener)) as AudioListener;
	}
	// Use this for initialization
	void Start () {
		// 960/1440 ≈ 0.667 is the width-to-height aspect that EditAspect pillarboxes to.
		goalResolution = 960f / 1440f;
		ScreenWidthCheck();
		SharedInfo.singleLight = GetComponentInChildren(typeof(Light)) as Light;
		if (SharedInfo.singleLight != null)
			SharedInfo.singleLightIntensity = SharedInfo.singleLight.intensity;
		// DeathPause followed by End leaves springiness at 0 and waitForCamera true without
		// pausing, so the camera eases in from the start.
		DeathPause();
		deathPause.End();
		distanceModifierDefault = distanceModifier;
		heightOffset = heightOffsetUp;
		offsetVector = Vector3.zero;
		updateOffset();
		
		tmpEulers = myTransform.rotation.eulerAngles;
		goalEulers = tmpEulers;
	}
	
	public void GateSpawn() {
		GetGoalPosition();
		tmpPosition = myTransform.position;
		if (!SharedInfo.levelSettings.bossFight)
			tmpPosition.z = 0;
		myTransform.position = tmpPosition;
	}
	
	/// <summary>
	/// If the camera is farther than maxStartDistanceFromGoal from the goal, it jumps directly
	/// below the goal by that distance: a goal y of 100 with max 50 gives y 50.
	/// </summary>
	public void CheckStartLocation() {
		GetGoalPosition();
		tmpPosition = myTransform.position;		
		if ((tmpPosition - goalPosition).magnitude > maxStartDistanceFromGoal)
		{
			if (!SharedInfo.levelSettings.bossFight)
				tmpPosition.z = -10;
			tmpPosition.y = goalPosition.y - maxStartDistanceFromGoal;
			tmpPosition.x = goalPosition.x;
			myTransform.position = tmpPosition;
		}
		bgModules = FindObjectOfType(typeof(ModularBackground)) as ModularBackground;
		if (bgModules != null) {
			float check = bgModules.HighestCollision();
			// Raises background modules until their highest collision is at least 10 above the
			// camera; stopping when MoveUp no longer changes that height keeps the loop finite.
			while (check < myTransform.position.y + 10 ) {
				bgModules.MoveUp();
				if (check == bgModules.HighestCollision())
					return;
				check = bgModules.HighestCollision();
			}
		}
	}
	
	public void ScreenWidthCheck() {
		// No aspect is cached here, so EditAspect runs on every update for as long as the screen
		// aspect differs from the goal.
		if (SharedInfo.mainCamera != null && goalResolution != SharedInfo.mainCamera.aspect) {
			EditAspect();
		}		
	}
	
	public void EditAspect() {
		Rect cameraRect = new Rect(0,0,1,1);
		// Wider screens get a centered pillarbox: aspect 0.75 gives width 0.667/0.75 ≈ 0.889 at x
		// ≈ 0.056, while narrower screens keep the full rect.
		if (SharedInfo.mainCamera.aspect > goalResolution) {
			SharedInfo.mainCamera.rect = cameraRect;
			float newWidth = goalResolution / SharedInfo.mainCamera.aspect;
			cameraRect = new Rect((1 - newWidth)/2,0,newWidth,1);
		}
		foreach(Camera myCamera in editAspect)
			myCamera.rect = cameraRect;	
	}
	
	public void LookDown() {
	}
	
	public void LookUp() {
	}

	public void Zoom() {
	}
	
	public void WaitForCamera(bool shouldWait) {
		waitForCamera = shouldWait;
	}
	
	public bool WaitForCamera() {
		return waitForCamera;
	}
	
	public float GetDistance() {
		return distance;
	}
	
	public void SetDistanceHome(float distanceHomeIn) {
		distanceHome = distanceHomeIn;
	}
	
	public void SetSpringiness(float springinessIn) {
		defaultSpringiness = springinessIn;
	}
	
	public override void CentralUpdate( float dt ){
    	if(myTransform == null)
			return;
		
		ScreenWidthCheck();
		if (deathPause.isRunning) {
			deathPause.RunEnd(dt);
		}
		if (lookAt.isRunning) {
			lookAt.RunEnd(dt);
		}		
		if (!deathPause.isRunning) {
			
			GetGoalPosition();
			if (waitForCamera && !lookAt.isRunning) {
				// tmpPosition still holds the position written last update; within 6 units of the
				// goal, catch-up mode ends.
				if ((tmpPosition - goalPosition).magnitude < 6)
					waitForCamera = false;
			}
			tmpPosition = myTransform.position;
			// Last update's shake is removed before lerping so the offset does not build up in the
			// stored position.
			tmpPosition -= cameraShakeValue;
			if (waitForCamera && !lookAt.isRunning) {
				if ((tmpPosition - goalPosition).magnitude > maxStartDistanceFromGoal / 3) {
					// A farther camera gets a softer spring: with max 50 and a 25-unit gap,
					// springiness is 0.4 times the default, while z backs off at 50 per second
					// toward -distance*distanceModifier.
					springiness = defaultSpringiness * (maxStartDistanceFromGoal / 5f / (tmpPosition - goalPosition).magnitude);
					if (tmpPosition.z > (-distance * distanceModifier))
						tmpPosition.z -= 50 * dt;
				}
			}
			// Each frame closes deltaTime*springiness of the gap, so springiness 3 at 60 fps moves
			// 5% per frame.
			tmpPosition = Vector3.Lerp(tmpPosition, goalPosition, Time.deltaTime * springiness);
			
			if (shakeTime > 0) {
				// The vertical offset lies within ±0.5*shakeTime*amplitude, so it fades as
				// shakeTime counts down.
				cameraShakeValue.y = (.5f - UnityEngine.Random.value) * shakeTime * shakeAmplitude;
				tmpPosition += cameraShakeValue;
				shakeTime -= dt;
			}
			else {
				cameraShakeValue.y = 0f;
			}
			myTransform.position = tmpPosition;
			tmpEulers = myTransform.rotation.eulerAngles;
			if (goalEulers != tmpEulers) {
				// eulerAngles x lies in [0,360); a reading of 0 against a goal like 350 becomes
				// 359, so the lerp runs 359 toward 350 instead of sweeping through 180.
				if (Mathf.Abs(goalEulers.x - tmpEulers.x) > 180 && tmpEulers.x == 0)
					tmpEulers.x = 359;
				if ((goalEulers - tmpEulers).magnitude < 1f) {
					myTransform.rotation = Quaternion.Euler(goalEulers);
					goalEulers.x = goalEulers.x % 360;
					goalEulers.y = goalEulers.y % 360;
					goalEulers.z = goalEulers.z % 360;
				}
				else {
					myTransform.rotation = Quaternion.Euler(Vector3.Lerp(tmpEulers, goalEulers, Time.deltaTime * springiness));
				}
			}
			
			// Springiness regrows by half the default per second, so from 0 it is back to default
			// in two seconds.
			if (springiness < defaultSpringiness)
				springiness += Time.deltaTime * defaultSpringiness / 2;
			else
				springiness = defaultSpringiness;
		}
		else {
			SharedInfo.centralUpdate.SetTimeScale(.5f, "deathPause");
		}
	}
	
	void GetGoalPosition() {
		if (!target) {
			goalPosition = myTransform.position;
			return;
		}

		// An exclusive look-at centers on the focus alone; a shared one blends 60% target with 40%
		// focus, caps the focus at 5 above the target, adds offsetVector and may request time
		// scale .6.
		if (lookAt.isRunning && lookAtExlusive) {
			goalPosition = lookAtTransform.position + new Vector3(0f, 0f, distanceHome - distance * distanceModifier);
		}
		else if (lookAt.isRunning) {
			if (timeScale) {
				SharedInfo.centralUpdate.SetTimeScale(.6f, name + " timeScale");
			}
			tmpPosition = lookAtTransform.position;
			if (tmpPosition.y > target.position.y + 5) {
				tmpPosition.y = target.position.y + 5;
			}
			goalPosition = (target.position * 0.6f) + (tmpPosition * 0.4f) + offsetVector;
		}
		else {
			goalPosition = target.position + new Vector3(0f, heightOffset, distanceHome - distance * distanceModifier);
		}
		// These lines override every branch: x is always 5+xOffset and z is distanceHome minus
		// distance*distanceModifier (home 0, distance 9, modifier 2 gives -18); staticDistance
		// keeps the current z.
		goalPosition.x = 5 + xOffset;
		goalPosition.z = distanceHome - distance * distanceModifier;
		if (staticDistance)
			goalPosition.z = myTransform.position.z;
	}
	
	public void SetEulers(Vector3 eulerIn) {
		goalEulers = eulerIn;
	}
	
	public void ZoomIn(float distanceModifierIn, float xOffsetIn) {
		xOffset = Mathf.Clamp(xOffsetIn, -2.5f, 2.5f);
		distanceModifier = distanceModifierIn;
		heightOffset = 0f;
		inZoom = true;
	}
	
	public void ResetZoom() {
		xOffset = 0f;
		distanceModifier = distanceModifierDefault;
		heightOffset = heightOffsetUp;
		inZoom = false;
	}
	
	public void ClearShake() {
		shakeTime = 0f;
	}
	
    public void ShakeCamera(float time, float amplitude) {
        // A shorter shake never replaces a longer one that is still running.
        if (time > shakeTime) {
            shakeTime = time;
            shakeAmplitude = amplitude;
        }
    }
	
	public void LookAt(float lookAtTime, Transform lookAtTransformIn, bool lookAtExlusiveIn, bool timeScaleIn) {
		lookAt.Countdown(lookAtTime);
		lookAtTransform = lookAtTransformIn;
		lookAtExlusive = lookAtExlusiveIn;
		timeScale = timeScaleIn;
		// waitForCamera stays set until the look-at timer ends, because only then can the 6-unit
		// check in CentralUpdate clear it.
		waitForCamera = true;
	}
	
	public void DeathPause () {
		springiness = 0;
		deathPause.Countdown(1);
		waitForCamera = true;
	}
	
	void updateOffset() {
		AdjustOffset(heightOffset, distance, distanceModifier);
	}
			
	public void AdjustDistance(float distanceIn) {
		distance = distanceIn;
		updateOffset();
	}
	
	public void AdjustOffset(float heightIn, float distanceIn, float distanceModifierIn) {
		heightOffset = heightIn;
		distance = distanceIn;
		distanceModifier = distanceModifierIn;
		offsetVector.y = heightOffset;
		offsetVector.z = -distance * distanceModifier;
	}
}
