/*
 * Kills the player at once on contact while they still have hit points, spawning effectType at
 * their position unless it is NONE.
 */
using UnityEngine;

public class RespawnTrigger : MonoBehaviour
{
	public Effect.EffectType effectType = Effect.EffectType.NONE;
	void OnTriggerEnter(Collider other)
	{
        if (other.CompareTag("Player") && SharedInfo.mainPlayerController.hitPoints > 0)
        {
			if(effectType != Effect.EffectType.NONE)
			{
				SharedInfo.effectsMarket.SpawnAtPosition(SharedInfo.mainPlayer, effectType);
			}
			
			SharedInfo.mainPlayerController.QuickDeath();
		}
	}
}
