/*
 * Pulls the player toward this object while they are inside its trigger and not gripping. The
 * offset is measured from where the player will be 0.03 seconds ahead.
 */
using UnityEngine;

public class NewMagnet : MonoBehaviour
{
	public bool staticTransform;
	public Transform myTransform;
	
	public float strength;
	
	public bool velocityDoesntMatters;
	
	Vector3 myCurrentPosition;
	
	
	Vector3 diff;
	int	 sign;
	
	public bool qualityControl;
	
	
	void Start()
	{
		myTransform = transform;
		myCurrentPosition = myTransform.position;
	}
	
	void OnTriggerStay(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			if(SharedInfo.mainPlayerController.isGrip == false)
			{
			
				if(staticTransform == false)
				{
					myCurrentPosition = myTransform.position;
				}
					
				diff = myCurrentPosition - (SharedInfo.mainPlayer + SharedInfo.mainPlayerController.motion.velocity * 0.03f );
				
				// Unless velocityDoesntMatters is set, pulls only when horizontal velocity times
				// the x offset exceeds 3 and vertical velocity times the y offset stays under 10.
				if(velocityDoesntMatters ||
					(SharedInfo.mainPlayerController.motion.velocity.x * diff.x > 3.0f && SharedInfo.mainPlayerController.motion.velocity.y * diff.y < 10.0f) )
				{
					SharedInfo.mainPlayerController.MagnetForce(new Vector3(GetXForce(), GetYForce(), 0.0f), strength);
				}
			}
		}

	}
	
	void OnTriggerEnter(Collider other)
	{
		OnTriggerStay(other);	
			
	}
	
	public float GetYForce()
	{
		// The cast truncates, so an offset under 1 unit gives sign 0 and no force on that axis.
		sign = (int)Mathf.Clamp(diff.y, -1.0f, 1.0f);
		
		return (strength * sign) / (diff.magnitude); 
	}

	public float GetXForce()
	{
		if(strength <= 0f)
			return 0.0f;
		
		sign = (int)Mathf.Clamp(diff.x, -1.0f, 1.0f);
		
		// E.g. an offset of (3, 4) with strength 5 gives sign 1 and magnitude 5, so a force of 1.
		return (strength * sign) / (diff.magnitude); 
	}
}
