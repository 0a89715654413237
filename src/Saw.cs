/*
 * Shows sparks on a saw blade for half a second after a player or Attackable touches it. The
 * sparks sit 1.5 units above or below the blade, on the side of whatever touched it, and follow
 * the blade until the timer stops the emitter.
 */
using UnityEngine;

public class Saw : CUMonoBehaviour
{
		private Transform myTransform;
		public Transform sparks;
		public Transform blade;
		private Vector3 tmp;
		public ParticleEmitter sparksEmitter;
		private Timer stop;
	
		private void Start ()
		{
				myTransform = transform;		
				sparksEmitter.emit = false;
		}
		public void OnTriggerEnter(Collider other)
		{
				if(other.CompareTag("Attackable") || other.CompareTag("Player")){
						tmp = Vector3.zero;
						if(other.transform.position.y < myTransform.position.y){
								tmp.y -= 1.5f;
						}else{
								tmp.y += 1.5f;
						}	
						sparks.position = tmp + blade.position;
						sparksEmitter.emit = true;
						stop.Countdown(0.5f);
				}				
		}

		public override void CentralUpdate(float dt)
		{
				if(stop.isRunning){
						sparks.position = tmp + blade.position;
						if(stop.RunEnd(dt)){
								sparksEmitter.emit = false;
						}	
				}		
		}		
}
