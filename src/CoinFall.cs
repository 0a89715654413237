using UnityEngine;

//Same as the FallingBreakable section, the Coin FALLS!  Doesn't have to be a coin, but it is generally.
public class CoinFall : MonoBehaviour
{
	private Collider coinCollision;
	private Transform myTransform;//Cache for efficiency
	public AudioEffect.AudioEffectType collect;
	private FallingBreakable breakable;
	public float pitch = 1;
	
	// Use this for initialization
	void Start()
	{
		// A FallingBreakable on this same object is required.
		breakable = GetComponent<FallingBreakable>();
		coinCollision = collider;
		myTransform = transform;
	}
	
	//When we hit, we collect.  It's that easy.
	void OnTriggerEnter(Collider other)
	{
		//If it's the player, then we collect in 0 time.
		if (other.CompareTag("Player"))
		{	
			//Particle effect
			if(breakable.IsAlive() == true)
			{
				StatisticTracker.AddCoin();
				SharedInfo.effectsMarket.SpawnAtPosition(myTransform.position, Effect.EffectType.COIN);
				SharedInfo.audioMarket.PlayEffect(myTransform.position, collect, pitch);
			}
			breakable.TurnOff();
		}
	}
}
