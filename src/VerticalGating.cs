/*
 * Groups a vertical level into gates ordered by height and assigns each ReActivateMe and
 * SpawnPointInterval to the gate span it sits in. Awake registers it in SharedInfo, may copy
 * precomputed arrays and subscribes to messages; Start rebuilds the arrays from the scene.
 * ActivateGate starts a staged pass that CheckActivation advances on each central update: at most
 * one matching object is reactivated per elapsed 0.01 second wait, and spawns go one at a time.
 * The spawn getters map gate ordinals to spawn points.
 */
using UnityEngine;

public class VerticalGating : MonoBehaviour
{
	public enum GateType 
	{
		DOJO = 0,
		FOREST = 1,
		SHIP = 2,
		CITY = 3
	}

	private int currentGate;
	public int startGate;
	
	public RomperEvent unlockBlock;
	
	public Gate[] gates;
	public int[] gateOrder;
	
	public ReActivateMe[] activateMe;
	CoinSpot[]  coins;
	public int[] activateGate;
	
	
	public SpawnPointInterval[]	spawnMe;
	public int[] spawnGate;
	
	public GateType gateType = GateType.FOREST;
	
	public bool bossFight = false;

	/// <summary>
	/// Gate ordinal whose objects and spawns the staged pass works through.
	/// </summary>
	private int  gateActivation;
		
	/// <summary>
	/// Scan cursors; -1 means that pass has finished.
	/// </summary>
	int reactivateMeIdx = 0;
	int spawnMeIdx = 0;
	Timer reactivateWait;
	
	public VerticalGatingPrePopulate prePopulate;
	private bool prePopulated;
	
	void Awake()
	{
		SharedInfo.verticalGating = this;
		
		
		// Prepopulated data is not used when running in the macOS editor.
		if(prePopulate != null && prePopulate.prePopulated == true && Application.platform != RuntimePlatform.OSXEditor)
		{
			gates = prePopulate.gates;
			gateOrder = prePopulate.gateOrder;
			
			activateMe = prePopulate.activateMe;
			coins = prePopulate.coins;
			activateGate = prePopulate.activateGate;
			
			spawnMe = prePopulate.spawnMe;
			spawnGate = prePopulate.spawnGate;
			
			prePopulated = true;
			
			for (int i = 0; i < gateOrder.Length; i++)
			{
				if (gates[gateOrder[i]].spawnPoint != null)
				{
					gates[gateOrder[i]].SwapMesh((int)gateType);
					gates[gateOrder[i]].spawnPoint.gateIdx = i;
				}
			}
		}
		
		Messenger.AddListener("startGame", this.StartGame);
        Messenger<float>.AddListener("centralUpdate", this.CheckActivation);
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener("startGame", this.StartGame);
		Messenger<float>.RemoveListener("centralUpdate", this.CheckActivation);	
	}
	
	private void StartGame()
	{
		if(SharedInfo.levelSettings.gameOn)
		{
			DeActivateAll();
		}
		StatisticTracker.CentralUpdate(0.0f);
	}

	void Start()
	{
		SharedInfo.verticalGating = this;
		
		gates = FindObjectsOfType(typeof(Gate)) as Gate[];
		
		gateOrder = new int[gates.Length];
		
		//GET GATE ORDER
		
		bool[] skipFlags = new bool[gates.Length];
		
		float lowestY = 10000.0f;
		
		// Orders gates by height: each pass takes the lowest gate not yet used, e.g. heights 5,
		// -3, 12 give order 1, 0, 2.
		for(int i = 0; i < gateOrder.Length; i++)
		{
			for(int j = 0; j < gates.Length; j++)
			{
				if(skipFlags[j] == false)
				{
					if(gates[j].transform.position.y < lowestY)
					{
						lowestY = gates[j].transform.position.y;
						gateOrder[i] = j;
					}
				}
			}
			skipFlags[gateOrder[i]] = true;
		
			if(gates[gateOrder[i]].spawnPoint != null)
			{
				gates[gateOrder[i]].SwapMesh((int)gateType);
				// A gate with a spawn point gets the mesh for gateType and learns its ordinal.
				gates[gateOrder[i]].spawnPoint.gateIdx = i;
			}
			lowestY = 10000.0f;
		}
			
		
		activateMe = FindObjectsOfType(typeof(ReActivateMe)) as ReActivateMe[];
		coins = new CoinSpot[activateMe.Length];
		activateGate = new int[activateMe.Length];		
		
		//Assign GATES
		for(int i = 0; i < activateMe.Length; i++)
		{
			coins[i] = activateMe[i].GetComponent("CoinSpot") as CoinSpot;
			
			// Finds the ordinal j with gate j below the object and gate j+1 above it; objects
			// outside the whole span keep 0.
			for(int j = 0; j < gateOrder.Length-1; j++)
			{	
				if(gates[gateOrder[j]].transform.position.y < activateMe[i].transform.position.y)
				{
					if(gates[gateOrder[j+1]].transform.position.y > activateMe[i].transform.position.y)
					{
						if(gates[gateOrder[j]].savePoint == true)
						{
							activateGate[i] = j;
						}
						else
						{
							// E.g. with gates at 0, 10, 20 and a coin at 15, j is 1; it is stored
							// as 1 if gate 1 is a save point, else 0.
							activateGate[i] = j - 1;
						}
					}
				}
			}
			
		}
		
		spawnMe = FindObjectsOfType(typeof(SpawnPointInterval)) as SpawnPointInterval[];
		spawnGate = new int[spawnMe.Length];
		
		for(int i = 0; i < spawnMe.Length; i++)
		{	
			for(int j = 0; j < gateOrder.Length-1; j++)
			{	
				if(gates[gateOrder[j]].transform.position.y < spawnMe[i].transform.position.y)
				{
					if(gates[gateOrder[j+1]].transform.position.y > spawnMe[i].transform.position.y)
					{
						spawnGate[i] = j;
					}
				}
			}
		}
	}
	
	public void DeActivateAll()
	{
		for(int i = 0; i < activateGate.Length; i++)
		{
			if(activateMe[i] == null)
			{
				Debug.Log("NULL activateME");
				continue;
			}
			
			activateMe[i].DeActivate();
		}
	}
	
	public void ActivateCurrentGate()
	{
		ActivateGate(currentGate);
	}
	
	public void ActivateGate(int gateIdxIn)
	{
		if(gates == null || gates.Length == 0)
		{
			return;
		}
		
		currentGate = gateIdxIn;	
		StatisticTracker.SetGate(GetGate(gateIdxIn));
		
		// Resets the gate after the activated one unless that is the last gate; e.g. with 5 gates,
		// index 2 resets ordinal 3 but index 3 resets nothing.
		if(gateIdxIn+1 < gates.Length-1)
		{
			gates[gateOrder[gateIdxIn+1]].ResetGate();
		}
		
		gateActivation = gateIdxIn;
		
		reactivateMeIdx = 0;
		reactivateWait.Countdown(0.01f);
		
		spawnMeIdx = 0;
		
		CheckActivation(0.0f);
	}
	
	public void CheckActivation(float dt)
	{
		if(spawnMeIdx != -1)
		{
			CheckSpawn();
		}
		
		if(reactivateMeIdx == -1)
		{
			return;
		}
		
		// Advances by Time.deltaTime rather than dt, so the call from ActivateGate with 0 still
		// moves the wait.
		if(reactivateWait.RunEnd(Time.deltaTime))
		{
			for(int i = reactivateMeIdx; i < activateGate.Length; i++)
			{
				if(activateGate[i] == gateActivation)
				{
					// In time trial levels, objects carrying a CoinSpot are not reactivated.
					if(StatisticTracker.levelType != StatisticTracker.LevelType.TIMETRAIL ||
						coins[i] == null)
					{
						activateMe[i].ReActivate();
						reactivateMeIdx = i+1;
						reactivateWait.Countdown(0.01f);
						return;
					}
				}
			}
			
			//Otherwise end
			reactivateMeIdx = -1;
		}
		
	}
	
	public void CheckSpawn()
	{
		for(int i = spawnMeIdx; i < spawnGate.Length; i++)
		{
			if(spawnGate[i] == gateActivation && spawnMe[i].data.gateSpawn)
			{
				// If GateSpawn returns false, the same spawn is retried on the next update.
				if(spawnMe[i].GateSpawn())
				{
					spawnMeIdx = i+1;
				}
				return;
			}	
		}
		
		//Otherwise end
		spawnMeIdx = -1;		
	}
	
	public Gate GetGate(int gateIdx)
	{
		if(bossFight)
		{
			return null;
		}
		
		return gates[gateOrder[gateIdx]];
		
	}
	
	public SpawnPoint GetNextSpawn()
	{
		
		if(currentGate+1 >= gateOrder.Length || currentGate+1 < 0)
		{
			return null;
		}
		
		// Closes the next gate before handing out its spawn point.
		gates[gateOrder[currentGate+1]].CloseGate(false);
		
		return GetSpawn(currentGate+1);
	}
	
	public SpawnPoint GetPrevSpawn()
	{
		// Resets the current gate; stepping below ordinal 0 gets null from GetSpawn.
		gates[gateOrder[currentGate]].ResetGate();
		
		return GetSpawn(currentGate-1);
		

	}
	
	public OffSwitch GetGateOffSwitch(float offSwitchY)
	{
		for(int i = 0; i < gateOrder.Length; i++)
		{
			// Returns the off switch of the gate just below the first gate above offSwitchY, e.g.
			// gates at 0, 10, 20 and y 12 give gate 1's; a y above every gate gives null.
			if(i > 0 && gates[gateOrder[i]].transform.position.y > offSwitchY)
			{
				return gates[gateOrder[i-1]].offswitch;
			}
		}
		
		return null;
	}
	
	public int GetTotalCoins(int gateIdxIn, bool activeOnly)
	{
		int totalCoins = 0;
		
		for(int i = 0; i < activateGate.Length; i++)
		{
			if(activateGate[i] == gateIdxIn)
			{
				if(coins[i] != null)
				{
					// With activeOnly set, counts only coins whose ReActivateMe reports active.
					if(activeOnly == false || activateMe[i].myStatus == true)
					{
						totalCoins++;
					}
				}
			}
		}
		
		return totalCoins;
	}
	
	private SpawnPoint GetSpawn(int spawnIdx)
	{
		if(spawnIdx >= gateOrder.Length || spawnIdx < 0)
		{
			return null;
		}
		SpawnPoint spawnPoint = gates[gateOrder[spawnIdx]].spawnPoint;
		
		if(spawnPoint == null)
		{
			// Falls back to the current gate's spawn point when the target gate has none.
			return gates[gateOrder[currentGate]].spawnPoint;
		}
		
		return spawnPoint;
	}
	
	public SpawnPoint GetSavedSpawn(int gateIdx)
	{
		if(gateIdx > gates.Length-1 || gateIdx < 0)
			return null;
		
		return gates[gateOrder[gateIdx]].spawnPoint;
	}
	
	public SpawnPoint GetTimeTrialSpawn()
	{
		return GetSavedSpawn(startGate);
	}
}
