/*
 * A component whose Start and Update bodies are empty.
 */
using UnityEngine;

public class StopFallingBreakables : MonoBehaviour
{
	void Start ()
	{		
		
	}
	
	
	void Update ()
	{		

	}
	
	
}
