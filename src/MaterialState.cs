/*
 * Swaps a renderer's shared material between ON and OFF, with isON recording which one was last
 * applied.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class MaterialState 
{
	public Material ON;
	public Material OFF;
	public bool isON;
	public Renderer State;

	public void TurnOn()
	{
		State.sharedMaterial = ON;
		isON = true;
	}
	
	public void TurnOff()
	{
		State.sharedMaterial = OFF;
		isON = false;
	}
	
	/// <summary>
	/// Returns the state after the swap.
	/// </summary>
	public bool Switch()
	{
		if(isON)
			TurnOff();
		else
			TurnOn();
		return isON;
	}
}
