/*
 * GrabCannonBoss pauses the player, opens a gate, shakes the camera and starts loading nextLevel.
 * Afterwards, Update sinks squidNode at 10 units per second and cannonBoss at 100.
 */
using UnityEngine;

public class BossFightSquidGrab : MonoBehaviour
{
	public Transform squidNode, grabNode, cannonBoss;
	public RomperEvent myEvent;
	public int nextLevel;
	public Gate openGate;
	private bool update;

	void Start ()
	{
	
	}
	
	public void GrabCannonBoss()
	{
		SharedInfo.mainPlayerController.Pause(true);
		openGate.RemoteTrigger(SharedInfo.mainPlayerController.collider, 0);
		update = true;
		SharedInfo.cameraScrolling.ShakeCamera(myEvent.life.current, 3f);
		LoadLevel();
	}
	
	private void LoadLevel()
	{
		LoadingFader.GetFader().LoadStart(nextLevel);
	}
	
	void Update ()
	{
		if (update)
		{
			squidNode.position -= new Vector3(0, Time.deltaTime * 10, 0);
			cannonBoss.position -= new Vector3(0, Time.deltaTime * 100, 0);
		}
	}
}
