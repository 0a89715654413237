/*
 * Draws a slingshot that follows NinjaSlash's aim. While the aim vector exceeds 0.1 it pulls the
 * pouch back in proportion to the aim and rotates the sling toward it; otherwise it lets the pouch
 * return at 100 units per second. With a bow animation the bow's material colour blends from rest
 * to active with the pull; without one the two strings are stretched and turned to meet the pouch.
 * SetGrip orients the sling and its background for a grip side.
 */
using UnityEngine;

public class SlingShot : CUMonoBehaviour
{
	public Transform background;
	private float backAngle;
	private float backTmp;
	private float magnitude;
	private float angle;
	private float tmpAngle;
	private Vector3 pullBackHome;
	private Vector3 tmpVector;
	private Transform myTransform;
	public Transform pullBack;
	public Transform bowString1;
	private float BS1Angle;
	private float BS1Tmp;
	public Transform bowString2;
	private float BS2Angle;
	private float BS2Tmp;
	public NinjaSlash aimSlash;
	public Animation bow;
	private SkinnedMeshRenderer colorChange;
	public Color activeColor = new Color(1, 1, 1, 1);
	public Color restColor = new Color(0.2f, 0.2f, 0.2f, 1.0f);
	private Color animColor;

	void Start() 
	{
		// The pouch's rest position, from which every pull is measured.
		pullBackHome = pullBack.localPosition;
		myTransform = transform;
		if (bow != null)
			colorChange = bow.GetComponentInChildren(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		animColor = new Color(0, 0, 0, 1);
	}
	
	public override void CentralUpdate(float dt)
	{
		// Matches NinjaSlash's idle value of 0.001, which falls below this threshold.
		if(aimSlash.AimVector().magnitude > 0.1f) 
		{
			Aim(aimSlash.AimVector());
		}
		else 
		{
			Release(dt);
		}
	}
	
	public void Release(float dt) 
	{
		// Stops once under 0.1; each update drops 100 * dt, e.g. 2 units at dt 0.02.
		if (magnitude < 0.1f) 
		{
			return;
		}
		
		magnitude -= dt * 100f;
		
		tmpVector = pullBack.localPosition;
		tmpVector.y = pullBackHome.y - magnitude;
		pullBack.localPosition = tmpVector;
			
		if (bow != null) 
		{
			if(!bow.IsPlaying("Release")) 
			{
				bow.Play("Release");
			}
			// Active weight is m/9 and rest weight 0.5 - m/9, e.g. m 4.5 gives half activeColor
			// and no rest colour.
			animColor = restColor * (0.5f - magnitude / 9.0f) + activeColor * (magnitude / 9.0f);
			colorChange.sharedMaterial.color = animColor;
		}
		else 
		{
			SetStrings();
		}
	}
	
	public void SetStrings() 
	{
		// Strings are at least 4 long and stretch with larger pulls.
		float scale = Mathf.Max(magnitude, 4.0f);
		
		tmpVector = pullBack.localPosition - bowString1.localPosition;
		// Angles are unsigned, so the first string's is negated and the second is measured from
		// -x; rotations are applied as changes from the stored radians.
		BS1Tmp = Vector2.Angle(Vector2.right, tmpVector) / -180f * Mathf.PI;
		bowString1.localScale = new Vector3(scale, 0.5f, 1f);
		bowString1.RotateAroundLocal(Vector3.forward, BS1Tmp - BS1Angle);
		BS1Angle = BS1Tmp;
		
		tmpVector = pullBack.localPosition - bowString2.localPosition;
		BS2Tmp = Vector2.Angle(Vector2.right * -1f, tmpVector) / 180f * Mathf.PI;
		bowString2.localScale = new Vector3(scale, 0.5f, 1f);
		bowString2.RotateAroundLocal(Vector3.forward, BS2Tmp - BS2Angle);
		BS2Angle = BS2Tmp;
	}
	
	public void Aim(Vector2 aimIn) 
	{
		// Input capped at 3000 and scaled by 0.003, so the pull runs 0..9, e.g. 1500 gives 4.5.
		magnitude = Mathf.Min(aimIn.magnitude, 3000f);
		magnitude *= 0.003f;
		
		tmpVector = pullBack.localPosition;
		tmpVector.y = pullBackHome.y - magnitude;
		pullBack.localPosition = tmpVector;
		
		// Angle from +y, made negative when x is positive so a rightward aim turns clockwise;
		// applied as a change from the last angle.
		tmpAngle = Vector2.Angle(Vector2.up, aimIn) / 180f * Mathf.PI;
		if(aimIn.x > 0) 
		{
			tmpAngle *= -1;
		}
		
		myTransform.RotateAroundLocal(Vector3.forward, tmpAngle - angle);
		angle = tmpAngle;

		if (bow != null) 
		{
			if(!bow.IsPlaying("Pull_Back")) 
			{
			}
			animColor = restColor * (0.5f - magnitude / 9.0f) + activeColor * (magnitude / 9.0f);
			colorChange.sharedMaterial.color = animColor;
		}
		else 
		{
			SetStrings();
		}
	}
	
	/// <summary>
	/// Each grip side yields a 0.1 vector pointing away from it, so Aim turns the sling with a pull
	/// of only 0.0003.
	/// </summary>
	public void SetGrip(GripType typeIn) 
	{
		Vector2 vectorIn = Vector2.zero;
		if (typeIn == GripType.BOTTOM) 
		{
			vectorIn.y = 0.1f;
		}
		else if (typeIn == GripType.TOP) 
		{
			vectorIn.y = -0.1f;
		}
		else if (typeIn == GripType.LEFT) 
		{
			vectorIn.x = 0.1f;
		}
		else if (typeIn == GripType.RIGHT) 
		{
			vectorIn.x = -0.1f;
		}
		Aim(vectorIn);
		
		// The background turns by the same angle rule, applied as a change from backAngle.
		backTmp = Vector2.Angle(Vector2.up, vectorIn) / 180f * Mathf.PI;
		if(vectorIn.x > 0) 
		{
			backTmp *= -1;
		}
		background.RotateAroundLocal(Vector3.forward, backTmp - backAngle);
		backAngle = backTmp;
	}
}
