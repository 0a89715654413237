/*
 * Each central update advances a clock that sways the assigned camera's xOffset and heightOffsetUp
 * on sine waves and turns this object to face lookAt horizontally; it also slows the first two
 * UVUpdate shiners.
 */
using UnityEngine;

public class ArcRotateOnY : CUMonoBehaviour {
	public float slowShine = .4f;
	
	private Timer		rotate;
	private float		elapsed;
	private Transform	myTransform;
	public Transform	lookAt;
	public float		xShift;
	public float		speed;
	public CameraScrolling cam;
	private UVUpdate	uvupdate;

	void Start () {
		myTransform = transform;
		uvupdate = FindObjectOfType(typeof(UVUpdate)) as UVUpdate;
	}
	
    public override void CentralUpdate(float dt) {
		elapsed += dt;
		if (cam != null) {
			cam.xOffset = Mathf.Sin(elapsed * speed) * xShift - 5f;
			Vector3 lookhere = lookAt.position - myTransform.position;
			lookhere.y = 0f;
			myTransform.rotation = Quaternion.LookRotation(lookhere, Vector3.up);
			cam.heightOffsetUp = Mathf.Sin(elapsed * speed / 3f) * xShift;
		}
		
		// This gives exponential decay: with slowShine .4 and dt .1, a shineSpeed of 10 drops to
		// 9.6.
		uvupdate.shiners[0].shineSpeed -= (dt * uvupdate.shiners[0].shineSpeed * slowShine);
		uvupdate.shiners[1].shineSpeed -= (dt * uvupdate.shiners[1].shineSpeed * slowShine);
	}
}
