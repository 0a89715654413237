using UnityEngine;

/// <summary>
/// A value type, so calling methods on a copy leaves the stored timer unchanged.
/// </summary>
public struct Timer{

	public float start;
	public float current;
	private float deltaRatio;
	private float goal;
	private status ding;
	
	public bool isRunning;

	public float GetPercent(){
		
		// The fraction of time left, from 1 down to 0; a start of 0 divides by zero.
		return current / start;
		
	}

	public float GetCurrent(){
		return current;	
	}

	public void Countdown(float startIn){

		isRunning = true;
		
		start = startIn;
		current = startIn;
		// Counts down, 1 unit per second, towards zero.
		deltaRatio = -1;
		goal = 0;
	}
	
	public bool RunReset(float dt){
		return (Run(dt, true) == status.RESET);
	}
	
	public bool RunEnd(float dt){
		return (Run(dt, false) == status.END);
	}
	

	
	//This timer can RESET (every time it hits it's goal), END (when finished), or IGNORE (if it's running)
	public status Run(float dt, bool shouldReset){
		
		// The overshoot test flips its sign to match the direction, so the same check works
		// counting up or down.
		int sign = 1;
		if (deltaRatio < 0)
			sign = -1;
		
		//add to the timer, and check if time is up
		
		current += deltaRatio*dt;
		
		isRunning = !(goal == current);
		
		if ((current*sign) >= (goal*sign)){
			current = goal;
			if (!shouldReset)
				End();
			else
				Reset();
			return ding;
		}else{
			ding = status.IGNORE;
			return ding;
		}
	}
	
	public void Reset(){
		current = start;
		ding = status.RESET;
		isRunning = true;

	}
	
	
	public void End(){
		current = goal;
		ding = status.END;
		isRunning = false;
	}
	
	
	public enum status{
		RESET = 0, IGNORE = 1, END = 2
	}
	
}
