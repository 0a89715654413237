/*
 * When activated, broadcasts a markSwitch message selecting mark switchTo on its layer to
 * listeners such as MarkSet and MarkDisable.
 */
using UnityEngine;

public class MarkSwitch : UserInterfaceUtility
{
    public MarkSet.MarkLayer myLayer;
    public int switchTo;

    public override void Activated(int idx)
    {
        Messenger<int, MarkSet.MarkLayer>.Invoke("markSwitch", switchTo, myLayer);
    }
}
