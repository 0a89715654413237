/*
 * Contract for the game camera: zoom, shake, tilt, look at a transform for a time, tune distance,
 * offset and springiness, and pause on death.
 */
using UnityEngine;

public interface ActionCamera
{
	void LookDown();
	void LookUp();
	void ResetZoom();
	void Zoom();
	void ClearShake();
	void ShakeCamera (float time, float amplitude);
	void LookAt (float lookAtTime, Transform lookAtTransformIn, bool lookAtExlusiveIn, bool timeScaleIn);
	/// <summary>
	/// Setter and getter share one name; the overload without arguments reports the wait flag.
	/// </summary>
	void WaitForCamera (bool shouldWait);
	bool WaitForCamera ();
	void AdjustDistance (float distanceIn);
	void AdjustOffset (float heightIn, float distanceIn, float distanceModifierIn);
	void DeathPause();
	float GetDistance ();
	void SetDistanceHome (float distanceHomeIn);
	void SetSpringiness(float springinessIn);
	void EditAspect();
	void CheckStartLocation();
	void GateSpawn();
}
