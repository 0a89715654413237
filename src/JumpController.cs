/*
 * Base for jump input controllers: it holds the shared charge, ripe, drag and skip flags, and
 * virtual defaults that give zero output and no recovery. AnalogStick overrides these.
 */
using UnityEngine;

public class JumpController : CUMonoBehaviour
{
	
	public bool chargeAttack;
	public bool isRipe;
	public bool isDragging;
	
	/// <summary>
	/// When set, a subclass can drop the next release, as AnalogStick does.
	/// </summary>
	public bool ignoreNext;
	
	public virtual Vector2 analogOutput {
		get {
			return Vector2.zero;
		}
	}
	
	/// <summary>
	/// By default, harvesting just returns the current output.
	/// </summary>
	public virtual Vector2 Harvest ()
	{
		return analogOutput;
	}
	
	public virtual void Reset ()
	{
	
	}

	public virtual void PushCenter (Vector2 push)
	{
		
	}
	
	public virtual bool CheckRecover ()
	{
		return false;
	}
	
	public virtual int RecoverSign ()
	{
		return 0;
	}
}
