/*
 * Fades one color across all materials in tintMe toward a goal over a Timer. Effect, Focus, Death
 * and Respawn each set a duration and call SetGoal, which records the current color as start and
 * the difference to the goal as delta. CentralUpdate advances the timer and blends start plus a
 * share of delta. Death and Respawn toggle isDead, which selects the fade shape.
 */
using UnityEngine;


public class TintGroup : CUMonoBehaviour
{
	public Material[] tintMe;
	
	public Color effect;
	public Color focus;
	public Color normal;
	public Color death;
	
	private Color start;
	private Color current;
	private Color delta;
	
	private float tintTime;
	private Timer toGoal;
	
	private bool isDead;
	//	--------------------------------------------------------------------------------
	// 	Default
	//	--------------------------------------------------------------------------------
	public void PreLoad()
	{
		// Lets the manager run the Start setup ahead of Unity's own Start call.
		Start();
	}
	
	void Start()
	{	
		updateLayer = UpdateLayer.BACKGROUND;
		
		toGoal.End();
		// Snapping to the death color first makes the initial Death goal a zero delta, so the
		// group starts fully tinted.
		SetTint(death);
		Death();
	}
	
	public override void CentralUpdate(float dt)
	{
		if (toGoal.isRunning)
		{
			// Dividing by timeScale keeps tint fades at real-time speed during slow motion.
			toGoal.RunEnd(dt/Time.timeScale);
			
			if (isDead && toGoal.GetPercent() < 0.8f)
			{
				if (toGoal.GetPercent() < 0.8f)
				{
					
					// The death fade holds while GetPercent is 0.8 or more, then covers the rest.
					// For example, a GetPercent of 0.4 gives (0.8-0.4)/0.8, which is half of
					// delta.
					current = start + delta*((0.8f - toGoal.GetPercent())/0.8f);
					SetTint(current);
					
				}
			}
			
			else if (!isDead)
			{
				// For example, a GetPercent of 0.25 applies 75% of delta.
				current = start + delta*(1.0f - toGoal.GetPercent());
				SetTint(current);
			}
		}
	}

	private void SetTint(Color colorIn)
	{
		current = colorIn;
		foreach (Material item in tintMe)
		{
			
			item.color = colorIn;
		}
	}
	
	private void SetGoal(Color colorIn)
	{
		if (tintMe == null)
		{
			return;
		}
		
		start = current;
		delta = colorIn - current;
		
		toGoal.Countdown(tintTime);
	}

	public void Effect()
	{
		tintTime = 0.5f;
		SetGoal(effect);
	}

	public void Focus()
	{
		tintTime = 0.05f;
		SetGoal(focus);
	}

	public void Death()
	{
		// This guard keeps repeat calls from restarting the two-second fade.
		if (isDead)
		{
			return;
		}
		
		tintTime = 2.0f;
		isDead = true;
		
		SetGoal(death);
	}

	public void Respawn()
	{
		tintTime = 1.0f;
		isDead = false;
		
		SetGoal(normal);
	}

	public void Reset()
	{
		// When dead, Death's guard makes this do nothing. Otherwise it re-aims at normal from the
		// current color, using the last tintTime.
		if (isDead)
		{
			Death();
		}
		else
		{
			SetGoal(normal);
		}
	}
}
