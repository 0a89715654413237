/*
 * Pools every Coin in the scene: GetCoin scans circularly from the cursor for an inactive coin,
 * and returns null after a full lap finds none; ReturnCoin parks a coin below the market and frees
 * it.
 */
using UnityEngine;

public class CoinMarket : MonoBehaviour{
	public Coin[] allCoins;

	private Transform myTransform;
	private int coinCursor;
	public float[] pitchSequence;
	private int pitchIndex;

	void Start(){
		allCoins = FindObjectsOfType (typeof(Coin)) as Coin[];
		myTransform = transform;
	}

	public void ReturnCoin(Coin coin){
		coin.coinTransform.position = myTransform.position + new Vector3 (0, -25, 0);
		coin.isActive = false;
	}

	public Coin GetCoin(){
		int jump = 0;
		while(allCoins[coinCursor].isActive){
			jump++;
			coinCursor = (coinCursor+1)%allCoins.Length;
			if(jump == allCoins.Length){
				return(null);
			}
		}
		allCoins[coinCursor].isActive = true;
		return(allCoins[coinCursor]);
	}

	/// <summary>
	/// Returns pitches in order and wraps, e.g. with three entries the fourth call gives the first.
	/// </summary>
	public float GetNextPitch(){
		int grabIndex = pitchIndex;
		pitchIndex = (pitchIndex+1)%pitchSequence.Length;
		return(pitchSequence[grabIndex]);
	}

}
