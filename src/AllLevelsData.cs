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
	
	/// <summary>
	/// Hands each level snapshot to its loader, in the order GetPrimitive made them.
	/// </summary>
	public void CopyData(LevelPrimitive dataIn)
	{
		AllLevelsPrimitive packageLevels = dataIn as AllLevelsPrimitive;
		
		for (int i = 0; i < load.Length; i++)
		{
			load[i].CopyData(packageLevels.levels[i]);
		}
	}


	
}
