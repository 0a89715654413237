/*
 * A timed scripted event driven by central updates. Spawn places the event, starts the life
 * countdown for lifeLength, and can take over the scene light, fade tints to death and shake the
 * camera. Each update while life runs does the first-run setup once (activating objects, setting
 * the time scale, respawning tints), ramps the light back, fires the chained event at
 * triggerTimePercent, and calls Kill when the timer ends. Kill undoes the pause, time scale,
 * light, tint and pause block, fires any chain not yet fired, and sets ran, which makes
 * non-repeatable events ignore later SpawnInSpace calls.
 */
using UnityEngine;

public class RomperEvent: CUMonoBehaviour 
{
	public Transform UICenter;
	
	public Transform myTransform;
	
	public Timer life;
	
	public float lifeLength;
	
	public bool doesSlowMo;
	
	public bool doesCameraShake;
	
	public bool doesStealLight;
	
	public Light effectLight;
	public float lightIntensity;
	
	private bool didStartUp;
	
	public bool UserInterface;
	
	public RomperEvent triggerWhenDone;
	public float triggerTimePercent;
	public Transform triggerPosition;
	private bool triggered;
	
	public GameObject[] activate;
	
	public bool isRunning;
	
	public bool lockMainPlayer;
	
	
	public bool blockPause;
	
	public bool repeatable;
	
	private bool ran;
	
	public bool playOnAwake;
	
	//	--------------------------------------------------------------------------------
	// 	Default
	//	--------------------------------------------------------------------------------
	void Start ()
	{
		myTransform = transform;
		
		isAwake = false;
		// The timer is ended at Start so the event is idle until spawned; playOnAwake spawns it
		// immediately.
		life.End();
		
		if (triggerPosition == null)
		{
			// Chained events spawn at this object when no trigger position is set.
			triggerPosition = transform;
		}
		
		if (playOnAwake)
		{
			Spawn(myTransform.position);
		}
	}

	void StartUp()
	{
		didStartUp = true;
		
		Clear();

	}
	
	public override void WakeUp()
	{
	}

	public override void CentralUpdate(float dt)
	{
		if (!didStartUp)
		{
			StartUp();
		}
		
		if (life.isRunning)
		{
			if (lockMainPlayer)
			{
				Messenger<bool>.Invoke("pause", true);
				// The flag is cleared after sending, so later runs of this event don't pause the
				// player again; Kill sends the matching unpause.
				lockMainPlayer = false;
			}
			
			if (blockPause)
			{
				SharedInfo.centralUpdate.blockPause = true;
			}
			
			// isRunning marks the first update of a run; Kill clears it so a repeat run redoes
			// this setup.
			if (!isRunning)
			{
				if (activate != null)
				{
					foreach (GameObject item in activate)
					{
						item.SetActiveRecursively(true);
					}
				}
				
				isRunning = true;
				
				if (doesSlowMo) SharedInfo.centralUpdate.SetTimeScale(0.45f, name + " RomperEvent");
				else SharedInfo.centralUpdate.SetTimeScale(1.0f, name + " RomperEvent");
				
				if (!doesStealLight && SharedInfo.tintManager != null) SharedInfo.tintManager.Respawn();
			}

			// Time slowed by something else during a non-slow-motion event is set back to 1 on
			// each update.
			if (Time.timeScale < 1 && !doesSlowMo)
			{
				SharedInfo.centralUpdate.SetTimeScale(1.0f, name + " RomperEvent");
			}
			
			bool end = life.RunEnd(dt);
			float percent = life.GetPercent();
			
			// Below 20% the scene light comes back once at a reduced level, because effectLight is
			// disabled here. For example, a percent of 0.1 gives lightIntensity*(0.5-0.1)*2, which
			// is 0.8 of the saved intensity.
			if (doesStealLight)
			{
				if (percent < 0.2f)
				{
					if (effectLight != null && effectLight.enabled)
					{
						effectLight.enabled = false;
						SharedInfo.singleLight.enabled = true;
						SharedInfo.singleLight.intensity = lightIntensity*(0.5f - percent)*2;
					}
				}
			}
			
			// Chained event fires once the remaining fraction drops below triggerTimePercent;
			// triggered stops repeats within a run.
			percent = life.GetPercent() - triggerTimePercent;
			if (percent < 0 && !triggered && triggerWhenDone != null)
			{
				triggerWhenDone.SpawnInSpace(triggerPosition.position);
				
				triggered = true;
			}

			// Kill runs after the trigger check, so a chain whose threshold is crossed on the last
			// update fires here rather than from Kill.
			if (end)
			{
				Kill();
				return;
			}
		}
	}

	public void SpawnInSpace(Vector3 positionIn)
	{
		// ran is set only by Kill, so a non-repeatable event can spawn again until its first run
		// ends.
		if (!repeatable && ran)
		{
			return;
		}
		
		// UI events ignore the given position and always spawn at UICenter.
		if (UserInterface)
		{
			Spawn(UICenter.position);
			return;
		}
		
		Spawn(positionIn);
	}

	private void Spawn(Vector3 positionIn)
	{
		isAwake = true;
		
		myTransform.position = positionIn;
		myTransform.rotation = Quaternion.identity;
		
		life.Countdown(lifeLength);
		// triggered is reset so each run can fire its chained event once.
		triggered = false;
		
		if (doesStealLight)
		{
			if (effectLight != null)
			{
				SharedInfo.singleLight.enabled = false;
				effectLight.enabled = true;
				// Keeps the scene light's intensity, to scale near the end and restore at Kill.
				lightIntensity = SharedInfo.singleLight.intensity;
			}
			
			// This line is outside the effectLight null check, so stealing the light requires
			// SharedInfo.tintManager to be set.
			SharedInfo.tintManager.Death();
		}

		if (doesCameraShake)
		{
			SharedInfo.cameraScrolling.ShakeCamera(0.3f, 1f);
		}
	}

	public void Clear()
	{
	}

	public virtual void Kill()
	{
		Messenger<bool>.Invoke("pause", false);

		isAwake = false;
		isRunning = false;
		
		Clear();
		
		SharedInfo.centralUpdate.SetTimeScale(1.0f, name + " RomperEvent Kill");
		
		if (doesStealLight)
		{
			if (effectLight != null)
			{
				SharedInfo.singleLight.enabled = true;
				SharedInfo.singleLight.intensity = lightIntensity;
				effectLight.enabled = false;
			}
			
			SharedInfo.tintManager.Reset();
		}
		
		// This covers runs whose threshold was never crossed, such as a triggerTimePercent of 0,
		// so each run that reaches Kill fires the chain once.
		if (triggerWhenDone != null && !triggered)
		{
			triggerWhenDone.SpawnInSpace(triggerPosition.position);
			
			triggered = true;
		}
		
		if (blockPause) SharedInfo.centralUpdate.blockPause = false;
		
		ran = true;
	}
}
