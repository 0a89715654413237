/*
 * Base for components that hold item data; the defaults ignore input and report null.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class LevelDataBehavior : CUMonoBehaviour, LevelData
{
	public virtual void CopyData(LevelPrimitive dataIn)
	{
		
	}
	
	public virtual LevelPrimitive GetPrimitive()
	{
		return null;
	}
}
