/*
 * Steps through a CompoundMesh layer by layer, attaching mesh 0 of the current layer under this
 * object and sending the previous one back. StartLayer must come before highlighting or GetExtras,
 * since it moves the layer from -1 to 0. Highlight calls go to mesh 0 of the current layer and are
 * skipped when the shared highlighted flag already matches.
 */
using UnityEngine;

public class CompoundMeshClient : MonoBehaviour, Highlightable
{
    public CompoundMesh compoundMesh;

    private int currentLayer;

    private Transform myTransform;
    private Transform currentMesh;

    private BreakableMeshLayer fullLayer;

    private Attackable attackable;

    // Use this for initialization
    void Start()
    {
        myTransform = transform;
    }

    public void StartLayer()
    {
        currentLayer = -1;
        BreakDownLayer();
    }

    public void StopLayer()
    {
        if (currentMesh != null)
            compoundMesh.ReturnMesh(currentMesh);
    }

    /// <summary>
    /// Returns false once the index passes the last layer, and the current mesh then stays
    /// attached. With 2 layers: StartLayer moves to 0, the next call to 1, and the third returns
    /// false with currentLayer at 2.
    /// </summary>
    public bool BreakDownLayer()
    {
        // Both the old and the new layer are reset to default materials; out-of-range indexes are
        // ignored by CompoundMesh.
        compoundMesh.UnHighlightMesh(currentLayer, 0);
        currentLayer++;
        compoundMesh.UnHighlightMesh(currentLayer, 0);
        if (currentLayer >= compoundMesh.meshLayers.Length)
            return false;
        if (currentMesh != null)
            compoundMesh.ReturnMesh(currentMesh);
        fullLayer = compoundMesh.GetMeshLayer(currentLayer);
        currentMesh = compoundMesh.GetMesh(currentLayer, 0);
        // Snaps the borrowed mesh onto this transform with no offset or rotation.
        currentMesh.parent = myTransform;
        currentMesh.localPosition = Vector3.zero;
        currentMesh.localRotation = Quaternion.identity;
        return true;
    }

    public Transform[] GetExtras()
    {
        return fullLayer.meshList;
    }

    public void HighlightMesh()
    {
        if (!compoundMesh.highlighted)
            compoundMesh.HighlightMesh(currentLayer, 0);
    }

    public void UnHighlightMesh()
    {
        if (compoundMesh.highlighted)
            compoundMesh.UnHighlightMesh(currentLayer, 0);
    }
}
