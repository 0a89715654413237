/*
 * A point attractor or repeller acting on a moving body. updateDiffs must run first to record the
 * offset to that body. The force methods then return inverse-square pulls whose direction comes
 * from those stored offsets. Vertical force is scaled ten times and applies only while moving
 * horizontally toward the magnet.
 */
using UnityEngine;

public class Magnet : BrokerableVG {
	public Transform myTransform;
	public float strength;
	public bool isActive;
	private float yDiff;
	private float xDiff;
	private int sign;
	
	public string iconFile;
	private void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, iconFile);
	}
	
	void Start (){
		myTransform = transform;
		isActive = true;
	}
	
	public void updateDiffs(Vector3 position){
		xDiff = myTransform.position.x - position.x;
		yDiff = myTransform.position.y - position.y;		
	}
	
	public float GetYForce(Vector3 position, Vector3 velocity){
		if(velocity.x*xDiff > 0){
			// The int cast truncates, so a vertical offset smaller than 1 in size gives a sign of
			// 0 and no vertical force.
			sign = (int)Mathf.Clamp(yDiff, -1, 1);
			return 10*sign * strength / Mathf.Pow((myTransform.position - position).magnitude, 2);
		}
			
		return 0;
	}
	
	public float GetXForce(Vector3 position, Vector3 velocity){
		// Unlike the vertical test this also passes when horizontal velocity is zero, and negative
		// strength yields no horizontal force.
		if(velocity.x*xDiff >= 0 && strength > 0){
			sign = (int)Mathf.Clamp(xDiff, -1, 1);
			return sign * strength / Mathf.Pow((myTransform.position - position).magnitude, 2);
		}
			
		return 0;
	}
	
}
