using UnityEngine;

//Good ol coin, you can attach a falling trigger and make them look fancier like if you're rewarding
//the hero for pulling a switch, keeps them kinda spinny in palce.
public class Coin : MonoBehaviour
{
	public bool isActive = false;
	public Transform coinTransform;
	
	void Start()
	{
		// Overwrites any inspector value with our own transform at Start.
		coinTransform = transform;
	}
}
