/*
 * Spins the listed transforms around world up from swipe input. Each Selected turns the swipe's
 * horizontal delta into degrees, with a full screen width counting as 360, and subtracts that from
 * velocity. Update multiplies velocity by decay every frame. E.g. a half-screen swipe adds -180,
 * which is about -65 two frames later at decay 0.6. Rotate accumulates the opposite sign.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotateBySwipe : MonoBehaviour, UserInterfaceListener {

	public UserInterfaceTouch mySwipe;
	public float Rotate;
	public float decay = 0.6f;
	public List<Transform> rotateUs;
	public Vector3 axis;

	public float MaxPerFrame;

	// Use this for initialization
	void Start () {
		mySwipe.AddListener(this);
	}
	
	// Update is called once per frame
	public float velocity = 0;
	public bool broadcast = false;
	void Update () {
		velocity*=decay;
		for(int i =0; i<rotateUs.Count; i++){
			rotateUs[i].RotateAround(Vector3.up,velocity*Time.deltaTime);
		}
		if(broadcast){
			Messenger<float>.Invoke("rotateBySwipe",velocity*Time.deltaTime);
		}
	}

	public void Activated(int idx){

	}

	public void Selected(int idx){
		velocity -= mySwipe.delta.x/Screen.width*360;
		Rotate+= mySwipe.delta.x/Screen.width*360;
	}

	public bool isBlockable(){
		return true;
	}
}
