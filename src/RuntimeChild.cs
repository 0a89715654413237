/*
 * Reparents this object under parent on wake and places it at offset, either in world units from
 * the parent's position or as a local position.
 */
using UnityEngine;

public class RuntimeChild : MonoBehaviour
{
    public Transform parent;
    public Vector3 offset;
    public bool offsetLocally;

    public bool clearRotation;
    private Quaternion rotation;

    void Awake()
    {
        // With a null parent the object moves to the scene root, and only a log line is written.
        transform.parent = parent;

        if (parent != null)
        {
            // A world offset ignores the parent's rotation and scale, while the local one applies
            // them.
            if (!offsetLocally)
                transform.position = parent.position + offset;
            else
                transform.localPosition = offset;

            if (clearRotation)
                transform.localRotation = Quaternion.identity;
        }
        else
        {
            Debug.Log("RuntimeChild @" + name);
        }
    }
}
