/*
 * Stands in as the ActionCamera implementation: on wake it registers its own camera and itself in
 * SharedInfo, and every interface method does nothing or returns a fixed value.
 */
using UnityEngine;

public class ActionCameraDummy : MonoBehaviour, ActionCamera
{
    private void Awake()
    {
        // Awake runs before Start, so components whose Start reads SharedInfo already find this
        // camera and scroller registered.
        SharedInfo.mainCamera = camera;
        SharedInfo.cameraScrolling = this;
    }
    public void LookDown() { return; }
    public void LookUp() { return; }
    public void ResetZoom() { return; }
    public void Zoom() { return; }

    public void ClearShake() { return; }
    public void ShakeCamera(float time, float amplitude) { return; }

    public void LookAt(float lookAtTime, Transform lookAtTransformIn, bool lookAtExlusiveIn, bool timeScaleIn) { return; }

    public void WaitForCamera(bool shouldWait) { return; }
    /// <summary>
    /// Always reports that there is nothing to wait for, so a caller polling this never waits.
    /// </summary>
    public bool WaitForCamera() { return false; }

    public void AdjustDistance(float distanceIn) { return; }
    public void AdjustOffset(float heightIn, float distanceIn, float distanceModifierIn) { return; }

    public void DeathPause() { return; }

    /// <summary>
    /// A fixed 0 distance, whatever AdjustDistance or SetDistanceHome were given.
    /// </summary>
    public float GetDistance() { return 0.0f; }
    public void SetDistanceHome(float distanceHomeIn) { return; }

    public void SetSpringiness(float springinessIn) { return; }

    public void EditAspect() { return; }

    public void CheckStartLocation() { return; }

    public void GateSpawn() { return; }
}
