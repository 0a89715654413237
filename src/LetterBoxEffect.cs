/*
 * Slides the top and bottom bars apart symmetrically while LetterBoxOn keeps being called, aligned
 * to the NinjaSlash rotation. Each call resets ignoreTime to .6; CentralUpdate counts it down and,
 * once it is negative, retracts the bars at half speed through LetterBoxOff until the position
 * reaches zero.
 */
using UnityEngine;

public class LetterBoxEffect : CUMonoBehaviour {
	float		letterBoxPosition;
	public float letterBoxMax = 16;
	public float letterBoxSpeed = 100;
	public Vector2 letterBoxOffset;
	Vector3 screenCenter;
	public Camera effectsCamera;
	public Transform		letterBoxTop;
	public Transform		letterBoxBottom;
	public Transform		rotationParent;
	public Transform		cameraPosition;
	Transform myTransform;
	
	// Use this for initialization
	void Start() {
		myTransform = transform;
		screenCenter = myTransform.localPosition;
		rotationParent = (FindObjectOfType(typeof(NinjaSlash)) as NinjaSlash).transform;
	}
	
	float ignoreTime;
	public override void CentralUpdate(float dt) {
		// Before any LetterBoxOn call, ignoreTime is 0, so neither branch runs.
		if (!IsOff() && ignoreTime < 0)
			LetterBoxOff(dt);
		else if (ignoreTime > 0)
			ignoreTime -= dt;
	}
	
	public void AdjustRotation() {
		myTransform.rotation = rotationParent.rotation;
	}
	
	public void LetterBoxOn(float dt, bool moveCenter) {
		if (moveCenter) {
			// This maps the player's offset from x 5 and from the camera height onto the center,
			// tripled: a player at x 7 gives x 6.
			screenCenter.x = - (5 - SharedInfo.mainPlayer.x) * 3;
			screenCenter.y = (SharedInfo.mainPlayer.y - cameraPosition.position.y) * 3;
			myTransform.localPosition = screenCenter;
		}
		ignoreTime = .6f;
		AdjustRotation();
		if (IsOn())
			return;
		
		if (letterBoxPosition < letterBoxMax) {
			letterBoxPosition += dt * letterBoxSpeed;
		}
		if (letterBoxPosition > letterBoxMax) {
			letterBoxPosition = letterBoxMax;
		}
		letterBoxBottom.localPosition = new Vector3(0, letterBoxPosition, 0);
		letterBoxTop.localPosition = new Vector3(0, -letterBoxPosition, 0);
	}
	
	public void LetterBoxOff(float dt) {
		if (letterBoxPosition > 0) {
			letterBoxPosition -= dt * letterBoxSpeed / 2;
		}
		else {
			letterBoxPosition = 0;
		}		
		letterBoxBottom.localPosition = new Vector3(0, letterBoxPosition, 0);		
		letterBoxTop.localPosition = new Vector3(0, -letterBoxPosition, 0);
	}
	
	public bool IsOn() {
		// Exact equality holds because LetterBoxOn clamps the position to letterBoxMax.
		return letterBoxPosition == letterBoxMax;
	}
	
	public bool IsOff() {
		// LetterBoxOff can leave the position slightly negative for one update before snapping it
		// to 0, so this becomes true only after that snap.
		return letterBoxPosition == 0;
	}
}
