/// <summary>
/// Receives a forwarded collider event, tagged with an integer id.
/// </summary>
public interface RemoteTriggerReciever
{
	void RemoteTrigger(UnityEngine.Collider other, int id);
}
