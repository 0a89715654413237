/*
 * Moves a marker effect through the elements in order. The marker sits on the current element
 * while it is active. It advances, and is hidden at y -100, when the element goes under the
 * screen, or when it is inactive and either settled or followed by an active element. After the
 * last element, isAwake is set.
 */
using UnityEngine;

public class Exlamation : CUMonoBehaviour {
	private Transform myTransform;
	public Collider[] elements;
	private Transform[] elementTransform;
	private ReActivateMe[] elementObjects;
	public Transform effect;
	private int myIdx;
	private bool settled;

	// Use this for initialization
	void Start () {
		myTransform = transform;
		elementObjects = new ReActivateMe[elements.Length];
		elementTransform = new Transform[elements.Length];
		for(int i=0; i<elements.Length; i++){
			elementObjects[i] = elements[i].GetComponent<ReActivateMe>();
			elementTransform[i] = elements[i].transform;
		}
		// Starting at -1 leaves placing the marker to the first update.
		myIdx = -1;
	}
	
	public override void CentralUpdate (float dt) {
		if(myIdx < 0){
			myIdx = 0;
			effect.position = elementTransform[myIdx].position;
		}
		if(myIdx < elements.Length){
			if(SharedInfo.cameraFocus.UnderScreen(elementTransform[myIdx].position)
			   || (myIdx+1<elements.Length && !elementObjects[myIdx].myStatus && (settled || elementObjects[myIdx+1].myStatus))){
				settled = false;
				myIdx++;
				effect.position = new Vector3(0,-100,0);
			}
			else if(elementObjects[myIdx].myStatus){
				settled = true;
				if(myIdx<elements.Length){
					effect.position = elementTransform[myIdx].position;
				}
			}
		}
		else if(myIdx == elements.Length){
			isAwake = true;
		}
	}
}
