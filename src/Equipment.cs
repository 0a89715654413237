/*
 * Manages the player's attachment points: node 0 holds the body root and the other nodes hold
 * equipped items, each optionally mirrored into a paired node. UpdateAsset at index 0 swaps the
 * whole body, moving every attached item onto the new Equipment's nodes and returning it for the
 * caller to keep; any other index attaches the object to that node and a copy to its pair. Both
 * paths rescan the CentralUpdate roster and the renderers that Show toggles.
 */
using UnityEngine;
[System.Serializable]
public class EquipNode
{
    public Transform parent;
    public GameObject equipped;
    public bool isPair = false;
    public int myPair;
    public Vector3 scaleNode = Vector3.one;
}
public class Equipment : MonoBehaviour
{
    public EquipNode[] nodes;
    public EquipNode[] pairs;
    public Renderer[] allRender;
    public float equipScale = 1;
    void Start()
    {
        // Node 0's parent defaults to this object's parent.
        if (nodes[0].parent == null)
            nodes[0].parent = transform.parent;
    }
    public void Show(bool show)
    {
        foreach (Renderer hideMe in allRender)
            hideMe.enabled = show;
    }
    public Equipment UpdateAsset(GameObject newObject, int idx)
    {
        if (idx == 0)
        {
            Equipment myEquipment = newObject.GetComponent<Equipment>();
            if (myEquipment == null)
            {
                Debug.Log("Equipment UpdateAsset: Replacement Failed" + newObject.name);
                return this;

            }


            // The new body takes the old root's pose and parent.
            myEquipment.nodes[0].equipped.transform.rotation = nodes[0].equipped.transform.rotation;
            myEquipment.nodes[0].equipped.transform.position = nodes[0].equipped.transform.position;
            myEquipment.nodes[0].parent = nodes[0].parent;
            myEquipment.transform.parent = myEquipment.nodes[0].parent;

            // Starts at 1 because node 0 is the body itself; each attached item is reparented onto
            // the matching new node as the same instance.
            for (int iter = 1; iter < myEquipment.nodes.Length; iter++)
            {
                SwapEquipment(nodes[iter], myEquipment.nodes[iter], myEquipment.pairs, pairs,myEquipment.equipScale);
            }

            if (nodes[idx].equipped != null)
                DestroyImmediate(nodes[0].equipped, true);

            SharedInfo.centralUpdate.RestockRoster();
            myEquipment.allRender = myEquipment.GetComponentsInChildren<Renderer>();
            return myEquipment;
        }
        else
        {
            ProcessNode(nodes[idx], newObject,equipScale);
            if (nodes[idx].isPair)
            {
                // The pair gets its own Instantiate copy, since one object can have only one
                // parent.
                GameObject pairInstance = Instantiate(newObject) as GameObject;
                ProcessNode(pairs[nodes[idx].myPair], pairInstance,equipScale);
            }
        }
        SharedInfo.centralUpdate.RestockRoster();
        allRender =  GetComponentsInChildren<Renderer>();
        return this;
    }
    public static void SwapEquipment(EquipNode myNode, EquipNode replaceNode, EquipNode[] replacePairs, EquipNode[] myPairs, float replaceEquipScale)
    {
        if (myNode.equipped != null)
        {
            ProcessNode(replaceNode, myNode.equipped, replaceEquipScale);
            if (myNode.isPair)
            {
                ProcessNode(replacePairs[myNode.myPair], myPairs[myNode.myPair].equipped, replaceEquipScale);
            }
        }
    }
    /// <summary>
    /// Destroys the node's previous occupant, parents the new object and zeroes its local position
    /// and rotation; scale is scaleNode times the equipment scale, so (1, 1, 1) with 1.2 gives 1.2
    /// on each axis.
    /// </summary>
    public static void ProcessNode(EquipNode myNode, GameObject newObject,float myEquipScale)
    {
        if (myNode.equipped != null)
            DestroyImmediate(myNode.equipped, true);

        newObject.transform.parent = myNode.parent;
        Debug.Log("Process Node: " + newObject.name);
        myNode.equipped = newObject;
        myNode.equipped.transform.localPosition = Vector3.zero;
        myNode.equipped.transform.localScale = myNode.scaleNode * myEquipScale;

        myNode.equipped.transform.localRotation = Quaternion.identity;
    }
}
