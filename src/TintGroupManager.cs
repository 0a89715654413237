/*
 * Registers itself as SharedInfo.tintManager at Awake and forwards each tint call to every
 * TintGroup found then. menuLock blocks Death, Respawn, Reset and PreLoad, but not Effect or
 * Focus.
 */
using UnityEngine;

public class TintGroupManager : MonoBehaviour
{
	
	public TintGroup[] groups;

	public bool menuLock;
	void Awake()
	{
		SharedInfo.tintManager = this;
		
		// Groups are gathered once at Awake, so TintGroups that appear later receive no calls.
		groups = FindObjectsOfType(typeof(TintGroup)) as TintGroup[];
		
		// Each new manager starts unlocked, whatever an earlier one was set to.
		SharedInfo.tintManager.menuLock = false;
	}
	
	public void Effect()
	{
		foreach (TintGroup item in groups)
		{
			item.Effect();
		}
	}
	
	public void Focus()
	{
		foreach (TintGroup item in groups)
		{
			item.Focus();
		}
	}
	
	public void Death()
	{
		if (menuLock)
		{
			return;
		}
		foreach (TintGroup item in groups)
		{
			item.Death();
		}
	}
	
	public void Respawn()
	{
		if (menuLock)
		{
			return;
		}
		foreach (TintGroup item in groups)
		{
			item.Respawn();
		}
	}
	
	public void Reset()
	{
		if (menuLock)
		{
			return;
		}
		foreach (TintGroup item in groups)
		{
			item.Reset();
		}
	}
	
	public void PreLoad()
	{
		if (menuLock)
		{
			return;
		}
		foreach (TintGroup item in groups)
		{
			item.PreLoad();
		}
	}
}
