using UnityEngine;

/// <summary>
/// Draws 0 to size-1 in random order, each once, before any number repeats.
/// </summary>
public class NonRepeatingRandom
{
	int[] order = new int[0];
	int next;

	public void SetSize(int size)
	{
		order = new int[size];
		for (int i = 0; i < size; i++)
			order[i] = i;
		Reset();
	}

	/// <summary>
	/// Starts a new round in a new order.
	/// </summary>
	public void Reset()
	{
		for (int i = order.Length - 1; i > 0; i--)
		{
			int swap = Random.Range(0, i + 1);
			int held = order[i];
			order[i] = order[swap];
			order[swap] = held;
		}
		next = 0;
	}

	public int GetNext()
	{
		if (next >= order.Length)
			Reset();
		return order[next++];
	}
}
