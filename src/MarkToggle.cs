/*
 * Cycles through the marks in toggleBetween on each activation and broadcasts the chosen one on
 * its layer.
 */
using UnityEngine;

public class MarkToggle : MonoBehaviour, UserInterfaceListener
{
    public MarkSet.MarkLayer myLayer;

    public int[] toggleBetween;
    private int currentMark;

    void Start()
    {
        // Needs a UserInterfaceTouch on the same object.
        GetComponent<UserInterfaceTouch>().AddListener(this);
    }

    public void Activated(int idx)
    {
        Debug.Log("ToggleMark");
        // The index moves forward before use, so the first activation sends toggleBetween[1]; with
        // three entries the order is 1, 2, 0, 1.
        currentMark = (currentMark + 1) % toggleBetween.Length;
        Messenger<int, MarkSet.MarkLayer>.Invoke("markSwitch", toggleBetween[currentMark], myLayer);
    }

    public void Selected(int idx)
    {
    }

    public bool isBlockable()
    {
        return false;
    }
}
