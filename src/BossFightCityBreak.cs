/*
 * Breaks a window while myEvent's life timer runs. On the first running frame it bursts glass
 * debris at each node, swaps intact glass for broken glass, shakes the camera and plays a sound.
 * It then boosts the player every frame until the timer stops, then loads nextLevel; if blockLoad
 * is set, it skips the load and only resets the camera angle.
 */
using UnityEngine;

public class BossFightCityBreak : MonoBehaviour
{
		public Transform myTransform;
		public RomperEvent myEvent;
		public int nextLevel;
		public Renderer newGlass;
		public Renderer brokenGlass;
		public Transform[] breakGlassNodes;
		public Effect effect;
		public bool blockLoad;
		public Transform spawn;
		public Transform newSpawn;
		public AudioEffect breakGlass;
		private bool isRunning;

		private void Start ()
		{
				myTransform = transform;			
		}

		private void LoadLevel ()
		{
				if(blockLoad){return;}	//Can be used to set this up for additional cutscenes
				LoadingFader.GetFader().LoadStart(nextLevel);	
		}
		private void Update()
		{
				if(myEvent.life.isRunning){
						if(!isRunning){
								
								foreach(Transform t in breakGlassNodes){
										SharedInfo.debrisMarket.DebrisBurst(DebrisBurst.BurstType.GLASS, t.position);
								}
								// Needs at least two breakGlassNodes, because the effect spawns at
								// the second.
								effect.SpawnInSpace(breakGlassNodes[1].position);
								newGlass.enabled = false;
								brokenGlass.enabled = true;
								isRunning = true;
								SharedInfo.cameraScrolling.ShakeCamera(1.0f, 1.0f);
								breakGlass.PlayEffect(1.0f);
						}
				
						SharedInfo.mainPlayerController.BoostUpSuper();					
						if(!blockLoad){
								SharedInfo.centralUpdate.SetTimeScale(0.6f, name + "!blockLoad");
						}
				}
				if(!myEvent.life.isRunning && isRunning){
						LoadLevel ();
						isRunning = false;
						if(blockLoad){
								SharedInfo.mainCamera.GetComponent<CameraScrolling>().goalEulers = new Vector3(350,0,0);	//Not perfect
						}
				}
		}
}
