/*
 * Moves its object to the layer named OFF when turned off, and back to the layer it had at Start
 * when turned on.
 */
using UnityEngine;

public class OffSwitch : MonoBehaviour
{
    public bool OFF;

    private int layer;
    private int offLayer;

    public string layerDefault = "Default";

    void Start()
    {
        // layerDefault is overwritten with the name of the start layer, so the inspector value has
        // no effect after Start.
        layerDefault = LayerMask.LayerToName(gameObject.layer);
        offLayer = LayerMask.NameToLayer("OFF");
        layer = gameObject.layer;
    }

    public void TurnOff()
    {
        OFF = true;
        gameObject.layer = offLayer;
    }

    public void TurnOn()
    {
        OFF = false;
        gameObject.layer = layer;
    }
}
