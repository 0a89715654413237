/*
 * Saves and rebuilds one level's items under myFolder. GetPrimitive turns every GetLevelData
 * beneath myFolder into a LevelLoaderPrimitive with the item's prefab name, transform and custom
 * data. CopyData first destroys all of myFolder's children, then instantiates the prefabLibrary
 * entry whose name matches each saved item and restores its transform and custom data, so a save
 * followed by a load rebuilds the same set of items.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class LevelLoaderData: MonoBehaviour, LevelData
{
	public int levelNum;
	public string levelName;
	public GameObject[] prefabLibrary;
	
	private GetLevelData[] getData;
	
	public GameObject myFolder;
	
	public LevelPrimitive GetPrimitive(){
		
		// Takes only the GetLevelData under myFolder, the items CopyData clears and refills.
		GetLevelData[] getLevel  = myFolder.GetComponentsInChildren<GetLevelData>();
		
		LevelLoaderPrimitive packageLevel = new LevelLoaderPrimitive();
		packageLevel.levelName = levelName;
		packageLevel.levelNum = levelNum;
		packageLevel.levelItems = new LevelItemPrimitive[getLevel.Length];
		
		for (int i = 0; i < getLevel.Length; i++)
		{
			packageLevel.levelItems[i] = new LevelItemPrimitive();
			packageLevel.levelItems[i].prefab = getLevel[i].prefabType;
			packageLevel.levelItems[i].primitive = getLevel[i].GetPrimitive();
			packageLevel.levelItems[i].gameObject = getLevel[i].GetGameObjectPrimitive();
		}
		
		return packageLevel;
	}
	
	public void CopyData(LevelPrimitive dataIn)
	{
		DestoryData();
		
		LevelLoaderPrimitive load = dataIn as LevelLoaderPrimitive;
		
		for (int i = 0; i < load.levelItems.Length; i++)
		{
			
			// Matching is by exact prefab asset name; an item with no match is skipped, and each
			// library entry with that name yields its own copy.
			for (int j = 0; j < prefabLibrary.Length; j++)
			{
				
				if (prefabLibrary[j].name.Equals(load.levelItems[i].prefab))
				{
					GameObject go = GameObject.Instantiate(prefabLibrary[j]) as GameObject;
					GetLevelData data = go.GetComponent("GetLevelData") as GetLevelData;

					// Name, position and scale are restored before the object is moved under
					// myFolder and before its custom data is applied.
					data.CopyGameObjectData(load.levelItems[i].gameObject);
					go.transform.parent = myFolder.transform;
					data.CopyData(load.levelItems[i].primitive);
					
					
					
				}
				
			}
			
		}
		
	}
	
	public void DestoryData(){
		List<GameObject> old = new List<GameObject>();
		// Children are copied to a list first, because destroying them while indexing the
		// transform would shift the child indices.
		for (int i = 0; i < myFolder.transform.GetChildCount(); i++)
		{
			old.Add(myFolder.transform.GetChild(i).gameObject);
		}
		while(old.Count > 0)
		{
			GameObject go = old[0];
			old.Remove(go);
			// DestroyImmediate removes each object at once rather than at frame end, so a
			// GetPrimitive in the same frame finds only the newly built items.
			GameObject.DestroyImmediate(go);

		}
		
	}
}
