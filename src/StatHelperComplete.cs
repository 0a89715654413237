/*
 * Drives the level-complete panel. Start registers it with StatisticTracker and disables its
 * broker. SetStarRating stores the earned rating and hides every star, the reset and the bonus
 * renderers, and AnimateStarRating, fed a progress value, reveals them one at a time. HideAll
 * moves the panel back to the position recorded in Start and deactivates the broker.
 */
using UnityEngine;

public class StatHelperComplete : MonoBehaviour {
	public TextMesh elapsedComplete;	private Renderer elapsedCompleteDisplay;
	public TextMesh coinsComplete;		private Renderer coinsCompleteDisplay;
	public TextMesh gateName;

	public Renderer[ ] stars;
	public Renderer reset;
	public InterfaceBroker myBroker;
	int rating = 0;
	private float lastProgress = 0;

	public AudioEffect.AudioEffectType audioEffect;
	public AudioEffect.AudioEffectType audioEffectComplete;
	public Effect.EffectType visualEffect;
	public DebrisBurst.BurstType visualBurst;
	public Material off, on;
	public RomperEvent gateCompleteEvent;
	public Transform myTransform;
	public bool hidden = false;
	Vector3 hide;

	public Transform bonus;
	public Renderer[ ] bonusRenderer;

	// Use this for initialization
	void Start () {
		myTransform = transform;
		hide = transform.position;
		StatisticTracker.complete = this;
		elapsedCompleteDisplay = elapsedComplete.renderer;
		coinsCompleteDisplay = coinsComplete.renderer;
		myBroker.enabled = false;
	}
	/// <summary>
	/// Swaps the coin text between the on and off materials.
	/// </summary>
	public void CoinStatus(bool status) {
		if (!status) { coinsCompleteDisplay.sharedMaterial = off; }
		else { coinsCompleteDisplay.sharedMaterial = on; }
	}
	public void ElapsedStatus(bool status) {
		if (!status) { elapsedCompleteDisplay.sharedMaterial = off; }
		else { elapsedCompleteDisplay.sharedMaterial = on; }
	}

	public void SetStarRating(int ratingIn) {
		rating = ratingIn;
		stars[0].enabled = false;
		stars[1].enabled = false;
		stars[2].enabled = false;
		reset.enabled = false;
		foreach (Renderer item in bonusRenderer) { item.enabled = false; }
	}

	public void HideAll() {
		if (myTransform.position.y != hide.y) { myTransform.position = hide; }
		myBroker.Activate(false);
		hidden = true;
	}

	/// <summary>
	/// Each star appears once, when progress drops below its threshold and the rating is high
	/// enough; the enabled checks stop repeats until SetStarRating hides them again. With rating 3,
	/// progress 0.35 shows the third star along with sound, effect, debris and the bonus renderers;
	/// with rating 2, the same progress shows reset and activates the broker instead.
	/// </summary>
	public void AnimateStarRating(float progress) {
		if (progress < 0.8f && rating > 0 && !stars[0].enabled) {
			stars[0].enabled = true;
			SharedInfo.audioMarket.PlayEffect(bonus.position,audioEffect);
		}
		if (progress < 0.6f && rating > 1 && !stars[1].enabled) {
			stars[1].enabled = true;
			SharedInfo.audioMarket.PlayEffect(bonus.position,audioEffect);
		}
		if (progress < 0.4f && rating > 2 && !stars[2].enabled) {
			stars[2].enabled = true;
			Vector3 pos = bonus.position;
			SharedInfo.audioMarket.PlayEffect(pos,audioEffectComplete);
			SharedInfo.effectsMarket.SpawnAtPosition(pos, visualEffect);
			SharedInfo.debrisMarket.DebrisBurst(visualBurst, pos);
			foreach (Renderer item in bonusRenderer) {
				item.enabled = true;
			}
		} else if (progress < 0.4f && rating <= 2 && !reset.enabled) {
			reset.enabled = true;
			myBroker.Activate(true);
			hidden = false; 
		}
	}
}
