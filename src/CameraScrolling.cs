/*
 * Follows a target the same way as the isometric camera, and adds a vertical band and back limit
 * for the camera, a focus that leaves the band ending a look-at early, and eased look-up and
 * look-down height changes. EditAspect runs only when the screen aspect changes, pillarboxing wide
 * screens or widening narrow ones once. Awake registers the camera globally in the BACKGROUND
 * update layer; CentralUpdate recomputes the goal through GetGoalPosition, applies catch-up, caps,
 * shake and rotation, and lets springiness recover after LookAt or DeathPause.
 */
using UnityEngine;

public class CameraScrolling : CUMonoBehaviour, ActionCamera {
	public Transform target;
	public float distance = 9f;
	public float springiness;
	public float defaultSpringiness = 3f;
	Vector3	goalPosition;
	public float heightOffsetUp = 5f;
	public float heightOffsetDown;
	float	heightOffset;
	public float distanceModifier = 2;
	public float distanceHome;
	private float		distanceModifierDefault = 2;
	public float xOffset;
	public float velocityLookAhead = .15f;
	public Vector2 maxLookAhead = new Vector2(3,3);
	public float maxStartDistanceFromGoal = 50;
	public Vector3 tmpPosition;
	public Transform myTransform;
	public float yCapTop = 420;
	public float zCapBack = -18;
	public float yCapBottom = 0;
	Timer lookAt;
	public Transform lookAtTransform;
	bool lookAtExlusive;
	bool timeScale;
	public bool waitForCamera;
	float goalResolution;
	float lastAspect;
	bool lessThanCheck;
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
	
	void Awake() {
		updateLayer = UpdateLayer.BACKGROUND;
		SharedInfo.cameraScrolling = this;
		SharedInfo.mainCamera = GetComponent("Camera") as Camera;
		myTransform = transform;
		myListener = GetComponent("AudioListener") as AudioListener;
		if (myListener == null)
			myListener = GetComponentInChildren(typeof(AudioListener)) as AudioListener;
	}
	// Use this for initialization
	void Start () {
		// Seeding lastAspect with the goal means EditAspect runs at start only when the screen
		// aspect is not 960:1440.
		lastAspect = goalResolution = 960f / 1440f;
		ScreenWidthCheck();
		SharedInfo.singleLight = GetComponentInChildren(typeof(Light)) as Light;
		if (SharedInfo.singleLight != null)
			SharedInfo.singleLightIntensity = SharedInfo.singleLight.intensity;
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
	/// Out-of-range cameras jump below the goal by maxStartDistanceFromGoal, so goal y 100 with max
	/// 50 puts the camera at y 50.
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
			// Raises background modules until their highest collision is 10 above the camera,
			// leaving the loop when MoveUp stops changing it.
			while (check < myTransform.position.y + 10 ) {
				bgModules.MoveUp();
				if (check == bgModules.HighestCollision())
					return;
				check = bgModules.HighestCollision();
			}
		}
	}
	
	public void ScreenWidthCheck() {
		if (SharedInfo.mainCamera != null && lastAspect != SharedInfo.mainCamera.aspect) {
			EditAspect();
		}		
	}
	
	public void EditAspect() {
		Debug.Log ("EditAspect " + Time.time);
		Rect cameraRect = new Rect(0,0,1,1);
		bool mustWideUp = false;
		// More than 5% wider gets a centered pillarbox: aspect 0.75 gives width ≈ 0.889 at x ≈
		// 0.056, and within ±5% the full rect is used.
		if (SharedInfo.mainCamera.aspect > goalResolution * 1.05f) {
			SharedInfo.mainCamera.rect = cameraRect;
			float newWidth = goalResolution / SharedInfo.mainCamera.aspect;
			cameraRect = new Rect((1 - newWidth)/2,0,newWidth,1);
		}
		else if (SharedInfo.mainCamera.aspect < goalResolution * 0.95f && !lessThanCheck) {
			mustWideUp = true;
			lessThanCheck = true;			
		}
		foreach(Camera myCamera in editAspect) {
			myCamera.rect = cameraRect;			
			if (mustWideUp) {
				myCamera.orthographicSize *= 1.2f;
				myCamera.fieldOfView *= 1.15f;
			}
		}
		// Storing the current aspect stops ScreenWidthCheck calling this again until the screen
		// aspect changes; the goal stays 960:1440.
		lastAspect = SharedInfo.mainCamera.aspect;
	}
	
	public void LookDown() {
		if (nonPlayerTarget)
			return;
		// Eases toward heightOffsetDown by a deltaTime share of the gap: 5 toward 0 with deltaTime
		// 0.1 gives 4.5.
		if (heightOffset > heightOffsetDown)
			heightOffset -= Time.deltaTime * (heightOffset - heightOffsetDown);
		updateOffset();
	}
	
	public void LookUp() {
		if (nonPlayerTarget)
			return;
		// While zoomed, heightOffset stays at the 0 that ZoomIn set until ResetZoom.
		if (inZoom)
			return;
		if (heightOffset < heightOffsetUp)
			heightOffset += Time.deltaTime * (heightOffsetUp - heightOffset);
		updateOffset();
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
			// A focus outside the yCapBottom to yCapTop band ends the look-at at once.
			if (lookAtTransform.position.y < yCapBottom || lookAtTransform.position.y > yCapTop)
				lookAt.End();
		}		
		if (!deathPause.isRunning) {
			
			GetGoalPosition();
			if (waitForCamera && !lookAt.isRunning) {
				// tmpPosition still holds last update's written position; within 6 units of the
				// goal, catch-up mode ends.
				if ((tmpPosition - goalPosition).magnitude < 6)
					waitForCamera = false;
			}
			tmpPosition = myTransform.position;
			// Last update's shake is removed before lerping so it never builds up.
			tmpPosition -= cameraShakeValue;
			if (waitForCamera && !lookAt.isRunning) {
				if ((tmpPosition - goalPosition).magnitude > maxStartDistanceFromGoal / 3) {
					// A larger gap gives a softer spring: with max 50 and a 25-unit gap,
					// springiness is 0.4 times the default, and z backs off at 50 per second
					// toward -distance*distanceModifier.
					springiness = defaultSpringiness * (maxStartDistanceFromGoal / 5f / (tmpPosition - goalPosition).magnitude);
					if (tmpPosition.z > (-distance * distanceModifier))
						tmpPosition.z -= 50 * dt;
				}
			}
			// Each frame closes deltaTime*springiness of the gap, so springiness 3 at 60 fps moves
			// 5% per frame.
			tmpPosition = Vector3.Lerp(tmpPosition, goalPosition, Time.deltaTime * springiness);
			// The position is clamped to the vertical band, and reaching either cap clears
			// waitForCamera and ends catch-up.
			if (tmpPosition.y < yCapBottom) {
				tmpPosition.y = yCapBottom;
				waitForCamera = false;
			}
			else if (tmpPosition.y > yCapTop) {
				tmpPosition.y = yCapTop;
				waitForCamera = false;
			}
			// The default zCapBack of -18 matches distance 9 times modifier 2.
			if (tmpPosition.z < zCapBack) {
				tmpPosition.z = zCapBack;
			}
			
			if (shakeTime > 0) {
				// The shake amplitude is proportional to the remaining shakeTime, so it fades out.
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
				// A reading of 0 against a goal like 350 becomes 359, so the lerp takes the short
				// way; within 1 degree the rotation snaps and the goal is wrapped with %.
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
			
			// Springiness climbs back from 0 to default in two seconds.
			if (springiness < defaultSpringiness)
				springiness += Time.deltaTime * defaultSpringiness / 2;
			else
				springiness = defaultSpringiness;
		}
		else {
			SharedInfo.centralUpdate.SetTimeScale(.5f, name + " deathPause");	
		}
	}
	
	void GetGoalPosition() {
		if (!target) {
			goalPosition = myTransform.position;
			return;
		}

		// An exclusive look-at frames the focus alone; otherwise the goal blends 60% target with
		// 40% focus capped 5 above it, using tmpPosition as scratch.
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
		// These lines override every branch: x is 5+xOffset and z is
		// distanceHome-distance*distanceModifier (0, 9, 2 gives -18), unless staticDistance keeps
		// the current z.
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
        // A shorter shake never cuts a longer one short.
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
		// waitForCamera stays set until the look-at ends, since the 6-unit check runs only then.
		waitForCamera = true;
	}
	
	public void DeathPause () {
		springiness = 0;
		// This is a one-second freeze with springiness 0, after which the camera eases back.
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
