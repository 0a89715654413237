using UnityEngine;

public class AllLevelsData : MonoBehaviour, LevelData{

	
	public LevelLoaderData[] load;
	
	/// <summary>
	/// Collects one snapshot per loader, in the same order as load.
	/// </summary>
	public LevelPrimitive GetPrimitive(){
		AllLevelsPrimitive packageLevels = new AllLevelsPrimitive();
		packageLevels.levels = new LevelLoaderPrimitive[load.Length];
		
		for (int i = 0; i < load.Length; i++)
		{
			packageLevels.levels[i] = load[i].GetPrimitive() as LevelLoaderPrimitive;
		}
		
		return packageLevels;
	}
	
	public void CopyData(LevelPrimitive dataIn)
	{
		
	}


	
}
