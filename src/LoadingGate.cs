/*
 * Moves the two leaves of a loading gate while its event runs and flips isOpen when the run ends.
 * The left leaf sits at positive x and depth 19, the right mirrored at negative x and depth 18.
 */
using UnityEngine;

public class LoadingGate : LoadingTransition {
	private Transform myTransform;
	public Transform leftGate;
	public Transform rightGate;
	public float distance;
	
	public float goal;
	public float current;
	
	public AudioSource close;
	public AudioSource open;
	public AudioSource initiate;
	
	public bool openQueitly;
	
	
	// Use this for initialization
	void Start () {
		myTransform = transform;
	}
	
	public override bool IsOpen ()
	{
		return isOpen;
	}
	
	void Update () {
		if(myEvent.life.isRunning){
			// On a run's first frame, a gate marked open uses current distance and goal 0 and
			// plays initiate unless openQueitly asks for one silent run; a closed gate takes the
			// reverse.
			if(!running){
				if(isOpen){
					if(!openQueitly){
						initiate.Play();
					}
					
					openQueitly = false;
					current = distance;
					goal = 0;
				} else {
					goal = distance;
					current = 0;
				}
				running = true;
			}
			
			// Rescales .1 to 1 onto 0 to 1: at .55 percent is .5 and each leaf is halfway between
			// current and goal; below .1 the leaves sit at goal.
			float percent = (myEvent.life.GetPercent()-.1f)/.9f;
			if(percent > 0){
				leftGate.localPosition = new Vector3(current,0,19)*percent + new Vector3(goal,0,19)*(1-percent);
				rightGate.localPosition = new Vector3(-current,0,18)*percent + new Vector3(-goal,0,18)*(1-percent);
			} else {
				leftGate.localPosition = new Vector3(goal,0,19);
				rightGate.localPosition = new Vector3(-goal,0,18);
			}
		} else {
			if(running){
				running = false;
				// close plays only when the gate was marked open, before the flag flips.
				if(isOpen){
					close.Play();
				}
				isOpen = !isOpen;
				leftGate.localPosition = new Vector3(goal,0,19);
				rightGate.localPosition = new Vector3(-goal,0,18);
			}
		}
		
	}
}
