/*
 * Moves tread objects along a path through the target transforms, wrapping from its end back to
 * its start. Start measures the segments and spaces the treads evenly along the total length. Each
 * update advances a shared placement by tredSpeed and places every tread at placement plus its
 * offset, either by interpolating along the segments or by copying a precalculated node. The
 * helpers share the scratch fields tmpFloat and tmpTarget.
 */
using UnityEngine;


[System.Serializable]
public class ConveyerBeltPrimitive:LevelPrimitiveAbstract{
	public float tredSpeed;
	public bool preCalculatePath;
	public int preCalculatedNodes;
}

public class ConveyerBelt : LevelDataBehavior {
	
	public OffSwitch offswitch;
	
	public Transform[] targets;					//different target of the conveyer belt
	private float[] targetDistanceBetween;		//the distance between targets
	private float[] targetDistanceStart;		//the distance at the start of a section
	
	public Animation[] animControl;				//switching off animation control when offswitched
	
	private Transform[] tredTransform;
	public GameObject[] tredObject;				//the tred being moved
	public ReActivateMe[] objectActivation;

	private int[] btwnTarget;						//which target the tred is close to
	public Transform collidableTransform;		//an object that copies the top tred position
	
	private string baseTag;
	public string offTag;						//give the rotating treds a different tag
	public bool doesRotate;
	
	private float[] tredOffset;					//the distance ahead the tred should be
	private float[] tredRotation;				//the rotation of each tred
	public ConveyerBeltPrimitive data;

	private float currentPlacement;				//the length of the path along the conveyer belt
	private float totalDistance;				//the length distance of the path
	private float goalAngle = 60;				//the rotation for the tred
	
	
	
	private GameObject[] preCalcGameObject;
	private Transform[] preCalculated;          // Pre-calced transform points to save processing time
	private string[] preCalculatedTag;          // Pre-calced collider tags
	private int currentPreCalc;
	public override LevelPrimitive GetPrimitive () {
		return(data);
	}
	public override void CopyData (LevelPrimitive dataIn){
		data = dataIn as ConveyerBeltPrimitive;
	}
	
	void Start () {
		if(offswitch == null){
			offswitch = GetComponent("OffSwitch") as OffSwitch;
		}
		
		totalDistance = 0;  //initate distances
		btwnTarget = new int[objectActivation.Length];
		targetDistanceBetween = new float[targets.Length];
		targetDistanceStart = new float[targets.Length];
		// Segment i runs from targets[i-1] to targets[i]; Between holds its length and Start holds
		// the distance reached at targets[i], with index 0 left at 0. E.g. gaps of 2 and 3 give
		// start [0,2,5] and a total of 5.
		for(int i=1; i<targets.Length; i++) {
			targetDistanceBetween[i] = (targets[i-1].position-targets[i].position).magnitude;
			totalDistance += targetDistanceBetween[i];
			targetDistanceStart[i] = totalDistance;
		}
		tredOffset = new float[tredObject.Length];
		tredRotation = new float[tredObject.Length];
		tredTransform = new Transform[tredObject.Length];
		for(int i=0; i<tredObject.Length; i++){
			// Treads are spread evenly: 5 treads on a length of 10 get offsets 0, 2, 4, 6 and 8.
			tredOffset[i] = i*(totalDistance/tredObject.Length);
			tredTransform[i] = tredObject[i].transform;
		}
		
		PreCalculate ();
		
		baseTag = tredObject[0].tag;
		
	}

	/// <summary>
	/// Scratch values shared by CalculateTransform, PreCalculate and PlaceTreds; tmpTarget holds
	/// the segment found by the last CalculateTransform.
	/// </summary>
	private float tmpFloat;
	private int tmpTarget;
	
	public override void CentralUpdate (float dt) {
		// While switched off, the treads stay where they are.
		if(offswitch != null && offswitch.OFF == true){
			return;
		}
		if(animControl !=null && animControl.Length > 0){
			if(offswitch.OFF){
				if(animControl[0].isPlaying){
					foreach(Animation anim in animControl) {
						anim.Stop();
					}
				}
				return;
			}
			//extra activation
			if(!animControl[0].isPlaying) {
				foreach(Animation anim in animControl) {
					anim.Play ();
				}
			}
		}
		currentPlacement += dt*data.tredSpeed;

		if(currentPlacement > totalDistance){
			currentPlacement -= totalDistance;
		}
		
		if(data.preCalculatePath){
			// Index into the precalculated nodes, e.g. placement 2.5 of 10 with 4 nodes and 5
			// treads gives 0.25*20 = 5.
			currentPreCalc = (int)(currentPlacement/totalDistance*data.preCalculatedNodes*tredObject.Length);
		}
		
		PlaceTreds();
	}
	
	
	/// <summary>
	/// Creates nodes*treads child transforms spaced evenly along the path, each with its segment's
	/// tag; each node starts unrotated, so the rotation passed in is 0.
	/// </summary>
	private void PreCalculate(){
		if(data.preCalculatePath){
			preCalcGameObject = new GameObject[data.preCalculatedNodes*tredObject.Length];
			preCalculated = new Transform[data.preCalculatedNodes*tredObject.Length];
			preCalculatedTag = new string[data.preCalculatedNodes*tredObject.Length];
			float i_rotation = 0;
			for(int i=0; i<preCalculated.Length; i++){
				i_rotation = 0;
				preCalcGameObject[i] = new GameObject("CB-preCalc"+i);
				preCalculated[i] = preCalcGameObject[i].transform;
				preCalculated[i].parent = transform;
				tmpFloat = totalDistance/preCalculated.Length*i;
				CalculateTransform(tmpFloat, out i_rotation, i_rotation, preCalculated[i]);
				preCalculatedTag[i] = CheckTag(tmpTarget);
			}
		}
	}
	
	/// <summary>
	/// Wraps placement once, finds its segment, turns it into a 0 to 1 fraction and interpolates
	/// between that segment's targets, e.g. 3.5 with start [0,2,5] gives segment 2 at (3.5-2)/3 =
	/// 0.5.
	/// </summary>
	private int CalculateTransform(float placement, out float rotationOut, float rotationIn, Transform edit){
		tmpFloat = placement;
		if(tmpFloat >= totalDistance) {
			tmpFloat -= totalDistance;
		}
		
		tmpTarget = BetweenTargets(tmpFloat);
		
		tmpFloat -= targetDistanceStart[tmpTarget-1];
		tmpFloat/=targetDistanceBetween[tmpTarget];
		edit.position = targets[tmpTarget-1].position*(1-tmpFloat) +
			targets[tmpTarget].position*tmpFloat;
		
		// Tilt: segments 1 and Length-1 hold -60 and 60, segment 2 ramps from -60 to 0 and segment
		// Length-2 from 0 to 60; Rotate applies only the change from rotationIn, the tilt applied
		// before.
		if(doesRotate) {
			if (tmpTarget == targets.Length-2) {
				tmpFloat = goalAngle*tmpFloat;
			} else if (tmpTarget == 2) {
				tmpFloat = -goalAngle*(1-tmpFloat);
			} else if (tmpTarget == targets.Length-1) {
				tmpFloat = goalAngle;
			} else if (tmpTarget == 1) {
				tmpFloat = -goalAngle;
			} else {
				tmpFloat = 0;
			}
			edit.Rotate(0, 0, tmpFloat-rotationIn);
			rotationOut = tmpFloat;
		} else {
			rotationOut = 0;
		}
		
		return(tmpTarget);
	}
	
	/// <summary>
	/// Treads on the first or last segment get offTag.
	/// </summary>
	private string CheckTag(int target){
		if(target == targets.Length-1) {
			return(offTag);
		} else if(target == 1) {
			return(offTag);
		} else {
			target = 0;
			return(baseTag);
		}
	}
	
	
	private void PlaceTreds(){
		for(int i=0; i<tredTransform.Length; i++) {
			if(!data.preCalculatePath){
				tmpFloat = currentPlacement + tredOffset[i];
				CalculateTransform(tmpFloat, out tredRotation[i], tredRotation[i], tredTransform[i]);
				if(objectActivation.Length > 0){
					// A lower segment than last time means the tread wrapped back to the start, so
					// its object is reactivated.
					if(tmpTarget < btwnTarget[i] && objectActivation[i] != null) {
						objectActivation[i].ReActivate();
					}
					btwnTarget[i] = tmpTarget;
				}
			} else {
				// Tread i reads the node i*nodes further on, which keeps the treads evenly spaced.
				tredTransform[i].position = preCalculated [(currentPreCalc+i*data.preCalculatedNodes)%preCalculated.Length].position;
				tredTransform[i].rotation = preCalculated[(currentPreCalc+i*data.preCalculatedNodes)%preCalculated.Length].rotation;
			}
			// On middle segments, a tread within 2 units of the player's height moves the
			// collidable object to itself.
			if(tmpTarget > 2 && tmpTarget < targets.Length-1) {
				if(Mathf.Abs(SharedInfo.mainPlayer.y-tredTransform[i].position.y) < 2 && collidableTransform != null) {
					collidableTransform.position = tredTransform[i].position;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the first segment ending past current, e.g. 3.5 with start [0,2,5] gives 2; past the
	/// end it returns 0.
	/// </summary>
	private int BetweenTargets(float current){
		for(int i=1; i<targets.Length; i++) {
			if(current < targetDistanceStart[i]){
				return(i);
			}
		}
		return(0);
	}
	


}
