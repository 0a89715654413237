/*
 * Links one scene object to the level snapshot: it reports and restores the object's name,
 * position and local scale, and hands item-specific data to and from an optional
 * LevelDataBehavior.
 */
using UnityEngine;

public class GetLevelData : MonoBehaviour
{
	
	public string prefabType;
	
	public LevelDataBehavior levelData;
	
	public LevelPrimitiveAbstract GetPrimitive()
	{
		// Gives null when no LevelDataBehavior is set, or when its snapshot is not a
		// LevelPrimitiveAbstract.
		return (levelData != null) ? (levelData.GetPrimitive() as LevelPrimitiveAbstract) : null;
	}
	
	public GameObjectPrimitive GetGameObjectPrimitive()
	{
		GameObjectPrimitive go = new GameObjectPrimitive();
		go.name = this.gameObject.name;
		go.position = this.gameObject.transform.position;
		go.scale = this.gameObject.transform.localScale;
		return go;
	}
	
	public void CopyData(LevelPrimitive dataIn)
	{
		if (levelData != null)
			levelData.CopyData(dataIn);
	}
	
	public void CopyGameObjectData(GameObjectPrimitive dataIn)
	{
		this.gameObject.name = dataIn.name;
		this.gameObject.transform.position = dataIn.position;
		this.gameObject.transform.localScale = dataIn.scale;
	}
}
