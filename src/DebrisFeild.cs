/*
 * Moves every roster object down each frame and sends it back to start height once it passes stop,
 * so a fixed set falls endlessly. Start rebuilds the platform and reactivation arrays from each
 * object's components.
 */
using UnityEngine;

public class DebrisFeild : CUMonoBehaviour 
{
	private float[] speed;
	public float speedMultiplier = 1;
	public Transform[] roster;
	public RotateQuick180[] platforms;
	public ReActivateMe[] activateMe;
	public Transform start;
	public Transform stop;
	private Vector3 tmpVector;
	
	void Start()
	{
		speed = new float[roster.Length];
		platforms = new RotateQuick180[roster.Length];
		activateMe = new ReActivateMe[roster.Length];
		for (int i = 0; i < roster.Length; i++)
		{
			if ((roster[i].GetComponent("Attackable")) == null)
			{
				// Objects without Attackable fall at 3.5 × multiplier; those with it fall at 5.
				speed[i] = 3.5f * speedMultiplier;
			}
			else
			{
				speed[i] = 5.0f * speedMultiplier;
			}
			platforms[i] = roster[i].GetComponent("RotateQuick180") as RotateQuick180;
			activateMe[i] = roster[i].GetComponent("ReActivateMe") as ReActivateMe;
		}
	}
	public override void CentralUpdate(float dt)
	{
		for (int i = 0; i < roster.Length; i++)
		{
			Vector3 tmpPos = roster[i].position;
			tmpVector = tmpPos;
			tmpVector.y -= speed[i] * dt;
			if (tmpVector.y < stop.position.y)
			{
				SharedInfo.effectsMarket.SpawnAtPosition(tmpPos, Effect.EffectType.SMOKE_SMALL);
				tmpVector = start.position;
				if (tmpPos.x > 3f && tmpPos.x < 7)
				{
					// Objects from the 3..7 band get a fresh x in 3.5..7.007 (0 to 2.1, times
					// 1.67, plus 3.5); others keep their x.
					tmpVector.x = UnityEngine.Random.Range(0f, 2.1f)*1.67f + 3.5f;
				}
				else 
				{
					tmpVector.x = tmpPos.x;
				}
				// Flips rotation so its sign matches the side of x = 5: positive to the right,
				// negative to the left.
				if (platforms[i] != null && (tmpVector.x - 5) * platforms[i].rotationSpeed < 0)
				{
					platforms[i].rotationSpeed *= -1;
				}
				if (activateMe[i] != null)
				{
					activateMe[i].ReActivate();
				}
				roster[i].position = tmpVector;
				SharedInfo.effectsMarket.SpawnAtPosition(tmpVector, Effect.EffectType.SMOKE_SMALL);
			}
			roster[i].position = tmpVector;
		}
	}
}
