/*
 * Registers itself as SharedInfo.cameraFocus and classifies positions by height relative to its
 * own y, using cameraHeight as the scale; x and z are ignored.
 */
using UnityEngine;

public class VerticalFocus : MonoBehaviour
{
    public float cameraHeight;
    public Transform myTransform;

    void Start()
    {
        myTransform = transform;
        SharedInfo.cameraFocus = this;
    }

    public Vector3 Point() { return myTransform.position; }

    /// <summary>
    /// With y 0 and cameraHeight 10: above 5 is above the screen, between 5 and 20 is just above,
    /// within ±5 is on screen, within ±10 is in the play zone, and below -7.5 is under the screen.
    /// </summary>
    public bool JustAboveScreen(Vector3 check)
    {
        return check.y > Point().y + cameraHeight / 2 && check.y < Point().y + 2 * cameraHeight;
    }
    
    public bool AboveScreen(Vector3 check)
    {
        return check.y > Point().y + cameraHeight / 2;
    }

    public bool OnScreen(Vector3 check)
    {
        return Mathf.Abs(check.y - Point().y) < cameraHeight / 2;
    }

    public bool InPlayZone(Vector3 check)
    {
        return Mathf.Abs(check.y - Point().y) < cameraHeight;
    }

    public bool UnderScreen(Vector3 check)
    {
        return check.y < Point().y - 3 * cameraHeight/4;
    }

}
