/*
 * Menu button that asks the linked VirtualStore to restore earlier purchases.
 */
using UnityEngine;

public class VirtualStoreRestore : UserInterfaceUtility {
    public VirtualStore myStore;

    public override void Activated(int idx) {
        myStore.Restore();
    }
}
