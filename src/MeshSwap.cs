using UnityEngine;

/// <summary>
/// One of a set of alternative meshes; the owner shows the chosen one and hides the rest.
/// </summary>
[System.Serializable]
public class MeshSwap
{
	public GameObject mesh;

	public void SetActive(bool show)
	{
		mesh.SetActiveRecursively(show);
	}
}
