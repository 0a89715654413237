/*
 * On activation through a UserInterfaceTouch on the same object, moves the mark transform to the
 * move transform's position, captured once in Awake when staticMove is set or read again at each
 * activation.
 */
using UnityEngine;

public class MarkMove : MonoBehaviour, UserInterfaceListener
{
    public Transform mark;
    public Transform move;
    private Vector3 movePos;

    public bool staticMove;

    public bool isDone;

	// Use this for initialization
	void Awake()
    {
        UserInterfaceTouch uiTouch = GetComponent<UserInterfaceTouch>();
        if (uiTouch != null)
            uiTouch.AddListener(this);

        if (staticMove)
            movePos = move.position;
	}

    public void Activated(int idx)
    {
        if (!staticMove)
            movePos = move.position;
        mark.position = movePos;
    }
    /// <summary>
    /// Selection is ignored, and isBlockable reports false.
    /// </summary>
    public void Selected(int idx) { return; }

    public bool isBlockable() { return false; }
}
