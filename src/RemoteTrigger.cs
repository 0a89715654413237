/*
 * Forwards trigger entries to a RemoteTriggerReciever, passing the entering collider and this
 * trigger's id so one receiver can tell several triggers apart.
 */
using UnityEngine;

public class RemoteTrigger : MonoBehaviour
{
    public RemoteTriggerReciever reciever;
    public MonoBehaviour recieverObject;
    public int id;

	// Use this for initialization
	void Start()
    {
        // If recieverObject does not implement the interface, reciever stays null and triggers are
        // ignored.
        reciever = recieverObject as RemoteTriggerReciever;
	}

    void OnTriggerEnter(Collider other)
    {
        if (reciever == null)
            return;
        reciever.RemoteTrigger(other, id);
    }
}
