/*
 * Holds the player's sound effects and plays most of them at the player's position through the
 * shared audio market. It registers itself in sharedSettings on Awake so other code can reach it.
 */
using UnityEngine;

public class CharacterAudio : MonoBehaviour
{
	public AudioEffect launch;
	public AudioEffect land;
	public AudioEffect attack;
	public AudioEffect stompBoost;
	public AudioEffect pullBack;
	public AudioEffect aim;
	public AudioEffect charge;
	public AudioEffect smoke;
	public AudioEffect ouch, death, raccoonJump;
	public RandomAudio raccoonAttack;
	public AudioEffect raccoonHurt;
	Transform myTransform;

	// Use this for initialization
	void Awake ()
	{
		myTransform = transform;
		SharedInfo.sharedSettings.playerAudio = this;
	}

	public void Launch ()
	{
		SharedInfo.audioMarket.PlayEffect (myTransform.position, launch);
	}
	
	public void LaunchAttack ()
	{
		// Launch attacks and recoveries both take the next clip from the same RandomAudio set,
		// playing it directly rather than through the audio market.
		raccoonAttack.PlayNextAudio ();
	}

	public void Recover ()
	{
		raccoonAttack.PlayNextAudio ();
	}
	
	public void Land ()
	{
		SharedInfo.audioMarket.PlayEffect (myTransform.position, land);
	}
	
	public void Attack ()
	{
		SharedInfo.audioMarket.PlayEffect (myTransform.position, attack);
	}
	
	public void StompBoost (float y)
	{
		// Upward speed passes 1.1 and downward passes 0.9 as the extra argument; exactly zero uses
		// the default call. NaN matches no branch and plays nothing.
		if (y > 0) {
			SharedInfo.audioMarket.PlayEffect (myTransform.position, stompBoost, 1.1f);
		} else if (y == 0) {
			SharedInfo.audioMarket.PlayEffect (myTransform.position, stompBoost);
		} else if (y < 0) {
			SharedInfo.audioMarket.PlayEffect (myTransform.position, stompBoost, 0.9f);
		}
	}
	
	public void PullBackLock ()
	{
		SharedInfo.audioMarket.PlayEffect (myTransform.position, aim);
	}
	
	public void ChargeReady ()
	{
		SharedInfo.audioMarket.PlayEffect (myTransform.position, charge);
	}
	
	public void StartDrag ()
	{
	}

	public void Ouch ()
	{
		// Ouch and Death each layer their own sound with the shared hurt sound.
		SharedInfo.audioMarket.PlayEffect (myTransform.position, ouch);
		SharedInfo.audioMarket.PlayEffect (myTransform.position, raccoonHurt);
	}
	
	public void Death ()
	{
		SharedInfo.audioMarket.PlayEffect (myTransform.position, death);
		SharedInfo.audioMarket.PlayEffect (myTransform.position, raccoonHurt);
	}
}
