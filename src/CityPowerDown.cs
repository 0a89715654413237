/*
 * Darkens a city in stages while its RomperEvent runs: each grid flickers just above its own
 * percent threshold and then switches to its off material, an alarm plays, and search lights
 * switch on in turn below half.
 */
using UnityEngine;

[System.Serializable]
public class MatSwap {
	public int matIdx;
	public Renderer mesh;
	public float percent;
	public bool swap;
	
	public bool blockFlicker;
	public bool audio;
}

public class CityPowerDown : CUMonoBehaviour {
	public MatSwap[] grids;
	public Material[] on;
	public Material[] off;
	
	public AudioEffect powerOut;
	public AudioEffect alarm;
	
	public GameObject[] searchLights;
	
	Timer flicker;
	bool flickOn;
	
	RomperEvent myEvent;
	// Use this for initialization
	void Start () {
		myEvent = GetComponent("RomperEvent") as RomperEvent;	
	}
	
	void SwitchPower(int gridIdx, bool isOn){
		if(isOn){
			grids[gridIdx].mesh.sharedMaterial = on[grids[gridIdx].matIdx];
		} else {
			grids[gridIdx].mesh.sharedMaterial = off[grids[gridIdx].matIdx];
		}
	}
	
	bool isRunning;
	
	public override void CentralUpdate (float dt)
	{
		// The flicker timer toggles flickOn at random intervals of .05 to .15 seconds; grids
		// inside their flicker band follow it.
		if(flicker.isRunning && flicker.RunEnd(dt)){
			flickOn = !flickOn;
			flicker.Countdown(Random.Range(.05f,.15f));
		}
		
		if(myEvent.life.isRunning){
			
			if(!isRunning){
				isRunning = true;
				
				flicker.Countdown(Random.Range(.01f,.1f));
				alarm.PlayEffect(1);
			}
			
			float percent = myEvent.life.GetPercent();
			for(int i = 0; i < grids.Length;i++){
				if(!grids[i].swap && percent < grids[i].percent){
					SwitchPower(i, false);
					grids[i].swap = true;
					
					if(grids[i].audio){
						powerOut.PlayEffect(1);
					}
					
				} else if(!grids[i].swap && !grids[i].blockFlicker && percent < grids[i].percent+.05f){
					SwitchPower(i, flickOn);
				}
			}
			
			if(percent < .5f){
				if(!alarm.mySource.isPlaying){
					alarm.PlayEffect(1);
				}
				
				// With four lights the step is .125: light 0 turns on below .5, light 3 below
				// .125.
				float step = .5f/searchLights.Length;
				for(int i = 0; i < searchLights.Length;i++){
					if(percent < (step)*(searchLights.Length-i) && !searchLights[i].active){
						searchLights[i].SetActiveRecursively(true);
					}
				}
			}
		
		} else {
			if(isRunning){
				isRunning = false;
			}
		}
	}
}
