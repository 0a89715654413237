/*
 * Returns a random clip name, never picking the same index twice in a row when there is more than
 * one clip.
 */
using UnityEngine;

[System.Serializable]
public class RandomAnimation
{
	public bool doesRepeat;
	public AnimationClip[] clips;
	int lastPlayed;
	
	public string GetNextRandom ()
	{
		if (clips.Length == 1) {
			return clips [0].name;
		}
		
		int nextAnim = -1;
		// Draws repeat until the index differs from lastPlayed, which starts at 0, so the first
		// pick from several clips is never index 0.
		while (nextAnim == -1 || nextAnim == lastPlayed)
			nextAnim = (int)(Random.value * clips.Length);
		
		lastPlayed = nextAnim;
		return clips [nextAnim].name;
	}
}
