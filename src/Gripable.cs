/*
 * Describes one grip spot and decides whether a contact point may grab it. GripApproval tests the
 * point against a window around the hold's default local position. On success it slides gripHold
 * to the contact point and sets isGrip. SlideCheck later drags the hold downward until it leaves
 * that window. Left and right grips are swapped when the hold's parent is mirrored.
 */
using UnityEngine;

public class Gripable : BrokerableVG {
	private Transform myTransform;
	public Vector3 myPosition;
	
	
	public float gripSize;		//Native unit
	public Transform gripHold;
	public float gripBuffer;		//Native unit
	public GripType gripType;
	public bool isDynamic;
	public bool isLocked;
	public bool knockDownLock;
	
	public bool mustCenter;
	public float slide;
	private int gripReverse;
	
	public bool doubleSided;
	
	private Vector3 rot;
	private Vector3 tmpVector;
	private Vector3 gripHoldDefault;
	
	public bool  isGrip;
	public bool  allowZMove;
	// Use this for initialization
	void Start (){
		if(gripHold == null)
			Debug.Log(gameObject.name + " missing gripable");
		
		myTransform = transform;
		
		// The default is kept so every approval and slide is measured from the same rest position.
		gripHoldDefault = gripHold.localPosition;
		// World right expressed in the parent's local space; a negative x means the parent's X
		// axis faces left, so side grips swap and offsets reverse.
		Vector3 relative = gripHold.parent.InverseTransformDirection(Vector3.right);
		if(relative.x < 0 && gripType == GripType.LEFT)
			gripType = GripType.RIGHT;
		else if(relative.x < 0 && gripType == GripType.RIGHT)
			gripType = GripType.LEFT;
		
		gripReverse = relative.x < 0 ? -1 : 1;
	}
	
	public void SetPosition(){
		myPosition = myTransform.position;
	}
	public void ReleaseGrip(){
		if(isGrip){
			isGrip = false;
			SharedInfo.mainPlayerController.GripRelease();
		}
	}
	
	void GripHorizontal(Vector3 positionIn){
		tmpVector = gripHold.localPosition;
		if(!mustCenter)
			tmpVector.x = positionIn.x;
		if(allowZMove){
			tmpVector.z = positionIn.z;
		}
		gripHold.localPosition = tmpVector;
	}
	
	void GripVertical(Vector3 positionIn){
		tmpVector = gripHold.localPosition;
		if(!mustCenter)
			tmpVector.y = positionIn.y;
		if(gripType == GripType.LEFT)
			tmpVector.x = gripHold.localPosition.x + 0.6f*gripReverse;
		if(gripType == GripType.RIGHT)
			tmpVector.x = gripHold.localPosition.x - 0.6f*gripReverse;
		gripHold.localPosition = tmpVector;
	}
	
	/// <summary>
	/// Returns true once sliding would carry the hold past gripSize from its default height; the
	/// hold is not moved on that frame. For example, with slide 2 and dt 0.1, each call lowers it
	/// 0.2.
	/// </summary>
	public bool SlideCheck(float dt){
		if(slide == 0)
			return false;
		
		tmpVector = gripHold.localPosition;
		tmpVector.y -= slide*dt;
		if(Mathf.Abs(tmpVector.y - gripHoldDefault.y) >  gripSize){
			return true;
		}else{
			gripHold.localPosition = tmpVector;
			return false;
		}
		
	}
	
	public bool GripApproval(Vector3 positionIn){
		// Resetting first means a previous grip's offset never shifts this test.
		gripHold.localPosition = gripHoldDefault;
		positionIn = gripHold.parent.InverseTransformPoint(positionIn);
		if(gripType == GripType.BOTTOM){
			// With gripSize 1, buffer 0.5 and the hold at local (0, 0), the point (0.8, 0.3)
			// passes and the hold moves to x 0.8, while (1.2, 0) fails.
			if(gripHold.localPosition.x - gripSize < positionIn.x && gripHold.localPosition.x + gripSize > positionIn.x){
				if(Mathf.Abs(positionIn.y - gripHold.localPosition.y) < gripBuffer){
					GripHorizontal(positionIn);
					isGrip = true;
					return true;
				}
			}
		}else if(gripType == GripType.LEFT || gripType == GripType.RIGHT){
			if(gripHold.localPosition.y - gripSize < positionIn.y && gripHold.localPosition.y + gripSize > positionIn.y){
				if(Mathf.Abs(positionIn.x - gripHold.localPosition.x) < gripBuffer){
					GripVertical(positionIn);
					isGrip = true;
					return true;
				}
			}
		}else if(gripType == GripType.TOP){
			// TOP is approved unconditionally, without moving the hold or setting isGrip.
			return true;
		}
		return false;
	}
}
