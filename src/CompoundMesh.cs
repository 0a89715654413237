/*
 * Keeps layers of mesh transforms whose renderers switch between default, highlight and selectable
 * materials. Start builds renderer arrays parallel to each meshList, taking the first child's
 * renderer as a selection marker along with the mesh's own renderer. CompoundMeshClient borrows
 * one mesh per layer by reparenting it and gives it back with ReturnMesh; CheckForReturns recovers
 * meshes left without a parent. The highlighted flag records the last highlight call for the whole
 * component, not for each mesh.
 */
using System;

using UnityEngine;

[Serializable]
public class BreakableMeshLayer
{
    public Transform[] meshList;
    public MeshRenderer[] meshRenderer;
    public MeshRenderer[] childRenderer;
}

[Serializable]
public class CompoundMesh : MonoBehaviour
{
    public BreakableMeshLayer[] meshLayers;

    public Material defaultMaterial;
    public Material highlightMaterial;
    public Material defaultSelectable;
    public Material highlightSelected;

    private Transform myTransform;

    public bool highlighted;

    // Use this for initialization
    void Start()
    {
        myTransform = transform;

        foreach (BreakableMeshLayer layerRender in meshLayers)
        {
            // The arrays are rebuilt here, so any renderers set in the inspector are replaced.
            layerRender.childRenderer = new MeshRenderer[layerRender.meshList.Length];
            layerRender.meshRenderer = new MeshRenderer[layerRender.meshList.Length];
            for (int m = 0; m < layerRender.meshList.Length; m++)
            {
                // Both renderer entries are filled only for meshes that have at least one child;
                // for the others both stay null.
                if (layerRender.meshList[m].GetChildCount() > 0)
                {
                    layerRender.childRenderer[m] = (layerRender.meshList[m].GetChild(0).renderer as MeshRenderer);
                    // Selection markers start hidden and use the selectable material.
                    layerRender.childRenderer[m].enabled = false;
                    layerRender.childRenderer[m].sharedMaterial = defaultSelectable;
                    layerRender.meshRenderer[m] = (layerRender.meshList[m].renderer as MeshRenderer);
                }
            }
        }
    }

    public Transform GetMesh(int layer, int idx) { return meshLayers[layer].meshList[idx]; }
    public BreakableMeshLayer GetMeshLayer(int layer) { return meshLayers[layer]; }

    /// <summary>
    /// Puts a borrowed mesh back under this object at its origin; its rotation is left as it is.
    /// </summary>
    public void ReturnMesh(Transform mesh)
    {
        mesh.parent = myTransform;
        mesh.position = myTransform.position;
    }

    public void CheckForReturns()
    {
        foreach (BreakableMeshLayer meshLayer in meshLayers)
        {
            foreach (Transform mesh in meshLayer.meshList)
            {
                // A null parent marks a mesh that was detached to the scene root.
                if (mesh.parent == null)
                    ReturnMesh(mesh);
            }
        }
    }

    public void HighlightMesh(int layer, int idx)
    {
        highlighted = true;
        // Layers past the end are ignored.
        if (layer < meshLayers.Length)
        {
            if (meshLayers[layer].childRenderer[idx] != null)
            {
                meshLayers[layer].childRenderer[idx].sharedMaterial = highlightSelected;
                meshLayers[layer].childRenderer[idx].enabled = true;
            }
            meshLayers[layer].meshRenderer[idx].sharedMaterial = highlightMaterial;
        }
    }

    /// <summary>
    /// Out-of-range layers, including the -1 passed on CompoundMeshClient's first BreakDownLayer,
    /// are skipped; for valid ones the marker stays visible with the selectable material.
    /// </summary>
    public void UnHighlightMesh(int layer, int idx)
    {
        highlighted = false;
        if (layer < meshLayers.Length && layer >= 0)
        {
            if (meshLayers[layer].childRenderer[idx] != null)
            {
                meshLayers[layer].childRenderer[idx].sharedMaterial = defaultSelectable;
                meshLayers[layer].childRenderer[idx].enabled = true;
            }
            meshLayers[layer].meshRenderer[idx].sharedMaterial = defaultMaterial;
        }
    }

    /// <summary>
    /// Hides only the marker; the mesh material is left unchanged.
    /// </summary>
    public void UnSelectable(int layer, int idx)
    {
        highlighted = false;
        if (layer < meshLayers.Length && layer >= 0)
            if (meshLayers[layer].childRenderer[idx] != null)
            {
                meshLayers[layer].childRenderer[idx].enabled = false;
            }
    }
}
