/*
 * Keeps a boss's hit count and mirrors it on three HUD objects: HitBoss lowers the count through
 * SetHitPoints, which redraws the HUD, and TurnOn shows the HUD before drawing it.
 */
using UnityEngine;

public class BossFightHealth : MonoBehaviour 
{
	public GameObject[] hitPointsDisplay;
	public int hitPoints = 2;
	public GameObject bossHUD;

	void Start () 
	{
	
	}
	
	/// <summary>
	/// Returns true once hitPoints goes below zero: starting at 2, the third hit leaves -1 and
	/// returns true.
	/// </summary>
	public bool HitBoss()
	{
		SetHitPoints(hitPoints - 1);
		return hitPoints<0;
	}

	public void SetHitPoints(int setIt)
	{
		hitPoints = setIt;
		SetBossHUD();
	}
	
	public void SetBossHUD()
	{
		// Element i is shown once hitPoints is i-1 or lower; at 0, elements 1 and 2 show and
		// element 0 stays hidden.
		for(int i = 0; i < 3; i++)
		{
			if(hitPoints <= (i - 1))
			{
				hitPointsDisplay[i].SetActiveRecursively(true);
			}
			else
			{
				hitPointsDisplay[i].SetActiveRecursively(false);
			}
		}
	}
	
	public void TurnOn()
	{
		if(!bossHUD.active)
		{
			bossHUD.SetActiveRecursively(true);
		}
		SetBossHUD();
	}
}
