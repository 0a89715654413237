/*
 * Shows a smoothed frame rate in a TextMesh: updates are counted over timeInterval seconds of dt
 * divided by Time.timeScale, and each window's rate is blended into a running average.
 */
using UnityEngine;

public class FPSScript : CUMonoBehaviour {
	private float accum = 0;
	private int  frames = 0;
	public  float timeInterval = 1.0f;
	public  float avgSpread = 5.0f;
	private float average = 0;
	private TextMesh fpsText;

	void Start()
	{
		fpsText = (TextMesh)GetComponent("TextMesh");
	}
	
	public override void CentralUpdate( float dt )
	{
		accum+=dt/Time.timeScale;
		frames++;	
		if(accum >= 	timeInterval)
		{
			if(average == 0 && average < (frames/accum)*0.75f)
			{
				average = frames/accum;	
			}
			// Each window adds 1/avgSpread of its rate: with avgSpread 5, average 50 and a window
			// at 60 fps, 60/5 + 50·4/5 = 52. The first window seeds average, so it starts at the
			// measured rate.
			average = ( ((frames/accum)/avgSpread) + (average*(avgSpread-1)/avgSpread) );
			if(fpsText!=null)
			{
				fpsText.text = "" + average.ToString("f1");
			}
			accum=0;
			frames=0;
		}
	}
}
