/*
 * Shows a pooled coin at this spot while its gate switch is on and its ReActivateMe status is
 * true. Each update borrows a coin from the CoinMarket when none is held, and hands it back when
 * the spot is switched off. A player touching the trigger counts the coin, plays the collect sound
 * at the market's next pitch and deactivates the spot.
 */
using UnityEngine;

public class CoinSpot : CUMonoBehaviour {

	public Coin coin;
	public OffSwitch offswitch;

	private CoinMarket coinMarket;
	private Collider coinCollision;
	private Vector3 myPosition;
	private ReActivateMe activateMe;
	public AudioEffect.AudioEffectType collect;
	public string iconFile;
	public float pitch = 1;

	void OnDrawGizmos(){
		Gizmos.DrawIcon(transform.position, iconFile);
	}

	void Start () {
		activateMe = GetComponent<ReActivateMe>();
		coinMarket = FindObjectOfType(typeof(CoinMarket)) as CoinMarket;
		coinCollision = collider;
		isAwake = true;
		myPosition = transform.position;
	}

	public override void WakeUp(){
		isAwake = !(offswitch.OFF) && activateMe.myStatus;
	}

	public override void CentralUpdate(float dt){
		if(offswitch == null){
			offswitch = SharedInfo.verticalGating.GetGateOffSwitch(myPosition.y);
		}
		if(offswitch.OFF == true || activateMe.myStatus == false){
			isAwake = false;
			if(coin != null){
				coinMarket.ReturnCoin(coin);
				coin = null;
			}
		}
		else if(coin == null){
			coin = coinMarket.GetCoin();
			if(coin != null){
				// The coin sits at the spot offset by -1 on z.
				coin.coinTransform.position = myPosition + new Vector3(0,0,-1);
			}
			else{
				Debug.Log("NULL-COIN");
			}
		}
	}

	void OnTriggerEnter(Collider other){
		if(other.CompareTag("Player")){
			isAwake = false;
			if(coin != null){
				StatisticTracker.AddCoin();
				SharedInfo.effectsMarket.SpawnAtPosition(myPosition, Effect.EffectType.COIN);
				coinMarket.ReturnCoin(coin);
				coin = null;
			}
			// The sound plays even when no coin was held.
			SharedInfo.audioMarket.PlayEffect(myPosition, collect, coinMarket.GetNextPitch());
			 activateMe.DeActivate();
		}
	}
}
