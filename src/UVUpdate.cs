/*
 * Animates materials from central updates. While the game is not paused, each uvMaterials entry
 * either jitters its _Illum offset or scrolls its _MainTex offset by accumulated time. Shine
 * materials advance a _ShineTime shader value only when the pause state equals their onPause flag,
 * either all on every update or one at a time in turn.
 */
using UnityEngine;

using System;

[Serializable]
public class UVUpdateMat
{
	public Material mat;
	public UVUpdate.UVUpdateType type;
	public float timeScale;
};

[Serializable]
public class ShineMat
{
	public Material shineMat;
	public float shineSpeed;
	public float shineTime;
	
	public bool onPause;
}

public class UVUpdate : CUMonoBehaviour
{
	public enum UVUpdateType
	{
		ELECTRIC,
		ROTATE_X,
		ROTATE_Y
	};
	
	public UVUpdateMat[] uvMaterials;
	
	public ShineMat[] shiners;
	
	public Material[] shineMat;
	public float[] shineSpeed;
	private float[] shineTime;
	
	private float[] uvTime;
	
	private Timer wait;
	
	private int oneAtATime;
	
	public bool AllAtOnce;
	
	void Start()
	{
		// One accumulated time is kept per uvMaterials entry, at the same index.
		uvTime = new float[uvMaterials.Length];
		shineTime = new float[shineMat.Length];
	}
	
	public override void CentralUpdate(float dt)
	{
		if (!SharedInfo.centralUpdate.IsPaused())
		{
			for (int i = 0; i < uvMaterials.Length; i++)
			{
				uvTime[i] += dt * uvMaterials[i].timeScale;
				
				if (uvMaterials[i].type == UVUpdateType.ELECTRIC)
				{
					// ELECTRIC sets a new random offset on each update and does not use uvTime.
					uvMaterials[i].mat.SetTextureOffset("_Illum", new Vector2(UnityEngine.Random.value, UnityEngine.Random.value));
				}
				
				else if (uvMaterials[i].type == UVUpdateType.ROTATE_X)
				{
					// The offset keeps growing by timeScale per second of dt and is never wrapped.
					uvMaterials[i].mat.SetTextureOffset("_MainTex", new Vector2(uvTime[i], 0));
				}
				
				else if (uvMaterials[i].type == UVUpdateType.ROTATE_Y)
				{
					uvMaterials[i].mat.SetTextureOffset("_MainTex", new Vector2(0, uvTime[i]));
				}
			}
		}
		
		if (!AllAtOnce && shiners.Length > 0)
		{
			// Round-robin mode advances a single shiner per update. Multiplying by the count keeps
			// the average rate: with 3 shiners, each gets 3*dt*speed on every third update.
			oneAtATime = (oneAtATime+1)%shiners.Length;
			
			// onPause true advances the shine only while paused, and false only while running.
			if (SharedInfo.centralUpdate.IsPaused() == (shiners[oneAtATime].onPause))
			{
				shiners[oneAtATime].shineTime += dt * (shiners[oneAtATime].shineSpeed) * shiners.Length;
				shiners[oneAtATime].shineMat.SetFloat("_ShineTime", shiners[oneAtATime].shineTime);
			}
		}
		else
		{
			for (int i = 0; i < shiners.Length; i++)
			{
				if (SharedInfo.centralUpdate.IsPaused() == (shiners[i].onPause))
				{
					shiners[i].shineTime += dt * (shiners[i].shineSpeed);
					shiners[i].shineMat.SetFloat("_ShineTime", shiners[i].shineTime);
				}
			}
		}
	}
}
