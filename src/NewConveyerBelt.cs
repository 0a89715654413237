using UnityEngine;

public class NewConveyerBelt : CUMonoBehaviour
{
		public Transform gripHold; // The location of the spot under grip
		
		public Gripable grip; // used to query the grip status
		public float dropDistance; // if further away from start than this, let the player go
		
		private Vector3 start; // starting position
		public Vector3 move = new Vector3 (0, 3, 0);


	void Start ()
	{
			start = gripHold.position;
	}

	public override void CentralUpdate (float dt)
	{
			// While gripped, the hold moves by move per second. Past dropDistance the player is
			// released and the hold snaps back to start.
			if (grip.isGrip) {
				gripHold.position += move * dt;
				if ((gripHold.position - start).magnitude > dropDistance) {
					SharedInfo.mainPlayerController.GripRelease ();
					gripHold.position = start;
				}
			}
	}
}
