using System.Xml.Serialization;
using UnityEngine;
using Constants;

/// <summary>
/// Copies level data to and from a serializable LevelPrimitive.
/// </summary>
public interface LevelData
{
	void CopyData (LevelPrimitive dataIn);
	LevelPrimitive GetPrimitive ();
}
