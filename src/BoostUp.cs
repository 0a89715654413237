using UnityEngine;

public class BoostUp : MonoBehaviour
{
		//For special pinball-like mechanics.
		public bool setCameraElasticity;

		//Use this for initialization
		private void Start ()
		{
		
		}
		private void OnTriggerEnter (Collider other)
		{
				if(other.CompareTag("Player")){
						SharedInfo.mainPlayerController.BoostUpSuper();	//Handles timers and stuff
						
						if(setCameraElasticity){
								SharedInfo.cameraScrolling.SetSpringiness(6.0f);
						}
				}
		}
		/// <summary>
		/// The boost fires again on every physics step while the player stays in the trigger.
		/// </summary>
		private void OnTriggerStay (Collider other)
		{
				OnTriggerEnter(other);
		}
}
