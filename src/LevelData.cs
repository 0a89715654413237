/*
 * Level object that copies its state from a LevelPrimitive and returns one.
 */
using System.Xml.Serialization;
using UnityEngine;

public interface LevelData
{
	void CopyData (LevelPrimitive dataIn);
	LevelPrimitive GetPrimitive ();
}
