/*
 * Averages frame time with 10% weight on each new sample. It resets its frame counter once more
 * than frameFreq frames have passed with that average below 1/lowFrameRate, while there is no
 * player controller or it is gripping.
 */
using UnityEngine;

class GarbageCollect : CUMonoBehaviour
{
	int frameCount;
	float lowDt;
	float avgDt;

	public int frameFreq = 30;
	public int lowFrameRate = 27;

	public bool doesCollect;

	void Start ()
	{
		lowDt = 1.0f/lowFrameRate;
		avgDt = 1.0f/30;
	}
		
	public override void CentralUpdate(float dt)
	{			
		avgDt = dt*0.1f + avgDt*0.9f;

		frameCount ++;
		if(frameCount > frameFreq && avgDt < lowDt)
		{																									
			if(SharedInfo.mainPlayerController == null || SharedInfo.mainPlayerController.isGrip)
			{												
				frameCount = 0;								
			}	
		}
	}
}
