/*
 * Enables or disables this object's collider when a markSwitch message for its layer arrives: the
 * collider is off exactly when the new mark equals disableOnMark.
 */
using UnityEngine;

public class MarkDisable : MonoBehaviour
{
    public MarkSet.MarkLayer myLayer;
    public int disableOnMark;
    private Collider myCollider;

	// Use this for initialization
	void Awake()
    {
        Messenger<int, MarkSet.MarkLayer>.AddListener("markSwitch", SwitchMark);
        // The collider is cached here, so the object needs one by the time SwitchMark acts.
        myCollider = gameObject.collider;
    }

    void onDisable()
    {
        Messenger<int, MarkSet.MarkLayer>.RemoveListener("markSwitch", SwitchMark);
    }

    public void SwitchMark(int newMark, MarkSet.MarkLayer layer)
    {
        if (layer != myLayer)
            return;

        // A destroyed or disabled instance unregisters itself instead of touching the collider.
        if (this == null || gameObject == null || !enabled)
        {
            onDisable();
            return;
        }

        myCollider.enabled = newMark != disableOnMark;
    }
}
