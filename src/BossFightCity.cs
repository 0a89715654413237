/*
 * Runs a boss encounter as a four-state machine stepped by CentralUpdate(dt), with RemoteTrigger
 * ids and Throw as the entry points from outside. In BELTS the shared stateWait timer switches
 * every NewConveyerBelt on and off in turn. In FACE, gripping one of three BossButtons marks it
 * OFF. Throw then starts REJECTION, which carries the player along a timed path and then returns
 * to BELTS. The number of OFF buttons chooses which beltSetups entry ResetBeltSetup shows and the
 * hit points Throw reports. A fall below y -20 resets the fight to CLIMB, and nothing updates
 * while inIntro is set.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// A grippable boss target; OFF latches once a hit registers on it, and display swaps between
/// bossButtonOn and bossButtonOff.
/// </summary>
[Serializable]
public class BossButton
{
		public Gripable grip;
		public Renderer display;
		public bool OFF;
}

/// <summary>
/// Background renderers whose visibility and ON/OFF material RemoteTrigger sets from graduateLevel
/// (0 to 3) and the trigger id.
/// </summary>
[Serializable]
public class GraduatedRendering
{
		public GameObject root;
		public Renderer[] renderers;
		public Material ON, OFF;
		public int graduateLevel;
		
		public void Initialize()
		{
				// Start calls this before any RemoteTrigger reads renderers; it collects only
				// MeshRenderers under root and replaces whatever array was assigned.
				renderers = root.GetComponentsInChildren<MeshRenderer>();
		}
}

/// <summary>
/// Wrapper so each beltSetups entry keeps its own array of ReActivateMe children, built once in
/// Start.
/// </summary>
public class ReactivateMeList
{
		public ReActivateMe[] roster;
}

public class BossFightCity : CUMonoBehaviour, RemoteTriggerReciever
{	
		/// <summary>
		/// RemoteTrigger id 0 sets BELTS, id 1 sets FACE, Throw sets REJECTION and a fall sets
		/// CLIMB; REJECTION ends back in BELTS.
		/// </summary>
		public enum BossState{
				CLIMB,
				BELTS,
				FACE,
				REJECTION
		}
		public BossState state = BossState.CLIMB;
		private UVUpdate uvUpdate;
		/// <summary>
		/// Index into uvUpdate.uvMaterials for the belt texture, whose timeScale is belt_speed / 4
		/// while belts run and 0 when they stop.
		/// </summary>
		public int uvBeltIdx;
	
		private NewConveyerBelt[] belts;
		/// <summary>
		/// Flipped at each stateWait expiry in BELTS, and flipped back straight away if no belt is
		/// gripped.
		/// </summary>
		private bool beltsOn;
	
		public PatrolScript[] patrols;
		/// <summary>
		/// Player position captured by Throw; REJECTION blends between it and endRejection.
		/// </summary>
		private Vector3 startRejection;
		public Transform endRejection;
	
		/// <summary>
		/// One timer shared by every state; whether it is running decides which branch of
		/// CentralUpdate acts, so a Countdown set in one place changes what the next state step
		/// does.
		/// </summary>
		private Timer stateWait;
	
		private GameObject fadeToBlack;
		private LoadingFader fader;
		public Light alert;
		public Light start;
		public Animation boss;
		public RandomAnimation bossIdle;
		private Timer idleAnims;
	
		public BossButton left;
		public BossButton right;
		public BossButton top;		
		public Material bossButtonOn;
		public Material bossButtonOff;	
	
		public Effect[] bossExplosion;
		public AudioBasket bossAudio;
	
		public GameObject[] beltSetups;
		/// <summary>
		/// Parallel to beltSetups: entry i holds the ReActivateMe components under beltSetups[i].
		/// </summary>
		private ReactivateMeList[] beltSetupList;
		/// <summary>
		/// False until the first update after the intro, which hides every belt setup.
		/// </summary>
		private bool initialSetup;
	
		public BossFightHealth bossHealth;
		/// <summary>
		/// RemoteTrigger ignores all triggers while this is below zero.
		/// </summary>
		private int hitPoints = 2;
		/// <summary>
		/// Set when a button hit registers in FACE; it blocks further hits until Throw clears it
		/// and lets the throw animation play when stateWait expires.
		/// </summary>
		private bool hitReact;
	
		public bool inIntro;			//We want collisions, but not the boss to act until the fight starts
		public Collider[] noIntro;		//set these off until after intro, including the player
	
		public GraduatedRendering[] graduatedRender;	//Basically background piece;
	
		public CameraScrolling scrolling;	//To set start stuff

		private void Start ()
		{
				uvUpdate = FindObjectOfType(typeof(UVUpdate)) as UVUpdate;	//For conveyer belt. Probably not needed later though
				belts = FindObjectsOfType(typeof(NewConveyerBelt)) as NewConveyerBelt[];	//get em all, set 'em move
				// The first random idle animation waits 5 to 8 seconds.
				idleAnims.Countdown(Random.Range(5.0f, 8.0f));
				
				state = BossState.CLIMB;
				
				left.display.sharedMaterial = bossButtonOn;		//initial
				right.display.sharedMaterial = bossButtonOn;
				top.display.sharedMaterial = bossButtonOn;
				
				// Replaces any inspector value with the main camera's CameraScrolling.
				scrolling = SharedInfo.mainCamera.GetComponent<CameraScrolling>();
				
				// Slows every boss animation clip to 70% speed.
				foreach(AnimationState state in boss){state.speed = 0.7f;}
				
				foreach(GraduatedRendering gr in graduatedRender){gr.Initialize();}		//set background illusion
				
				// TurnOn and RemoteTrigger id 0 turn these colliders back on, and a fall turns
				// them off again.
				foreach(Collider c in noIntro){c.enabled = false;}						//begin noIntro mode
				
				//Build setup list:
				beltSetupList = new ReactivateMeList[beltSetups.Length];
				// ResetBeltSetup picks entry 0 to 3 by the number of OFF buttons; if beltSetups
				// has fewer entries than that number, every setup is deactivated.
				for(int i = 0; i < beltSetups.Length; i++){
						beltSetupList[i] = new ReactivateMeList();
						beltSetupList[i].roster = beltSetups[i].GetComponentsInChildren<ReActivateMe>();
				}
		}
		/// <summary>
		/// Ends the intro: it advances the soundtrack, calls bossHealth.TurnOn, queues Idle and
		/// re-enables the noIntro colliders. CentralUpdate does nothing until this runs.
		/// </summary>
		public void TurnOn()
		{
				SharedInfo.soundtrack.NextLoop();
				bossHealth.TurnOn();
				inIntro = false;
               boss.CrossFadeQueued("Idle");
				foreach(Collider c in noIntro){c.enabled = true;}	//end intro
		}
		/// <summary>
		/// Deactivates every ReActivateMe in every setup, then deactivates the setup objects
		/// themselves.
		/// </summary>
		public void ClearBeltSetup()
		{
				for(int i = 0; i < beltSetupList.Length; i++){
						foreach(ReActivateMe rem in beltSetupList[i].roster){
								rem.DeActivate();
						}						
						beltSetups[i].SetActiveRecursively(false);
				}	
		}
		/// <summary>
		/// Example: with left and top OFF, rosterIdx is 2, so setup 2 is reactivated and shown
		/// while setups 0, 1 and 3 are deactivated and hidden.
		/// </summary>
		public void ResetBeltSetup()
		{
				//Figure out which roster we're looking for
				int rosterIdx = 0;
				if(left.OFF){rosterIdx++;}
				if(right.OFF){rosterIdx++;}
				if(top.OFF){rosterIdx++;}
			
				//Active that roster, deactivate others
				for(int i = 0; i < beltSetupList.Length; i++){
						foreach(ReActivateMe rem in beltSetupList[i].roster){
								if(i != rosterIdx){															
										rem.DeActivate();
								}else{
										rem.ReActivate();
								}	
						}						
						beltSetups[i].SetActiveRecursively(i == rosterIdx);
				}
		}
		
		/// <summary>
		/// Starts REJECTION: it puts the player into forced movement, pulls the camera back, stops
		/// the belts and reports 2 minus the number of OFF buttons to bossHealth. Example: with one
		/// OFF, damage is 1, so Attack plays with audio 3 and a 2 second wait. With none OFF,
		/// damage stays 2 and stateWait is not restarted here.
		/// </summary>
		public void Throw()
		{				
				//begin state change. Handles most of the boss stuff
				SharedInfo.mainPlayerController.ForcedMovement();
				startRejection = SharedInfo.mainPlayer;
		
				scrolling.distanceHome = 22.0f;
				scrolling.heightOffsetUp = 0.0f;
				scrolling.distanceModifier = 2.0f;
			
				state = BossState.REJECTION;					
				int damage = 2;
				if(right.OFF){damage--;}
				if(left.OFF){damage--;}
				if(top.OFF){damage--;}
				if(damage < 2){
						boss.CrossFade("Attack");
						bossAudio.PlayAudioIndex(3);
						stateWait.Countdown(2.0f);
				}
				// Reached only when all three buttons are OFF, where damage -1 lengthens the 2
				// second wait set just above to 3 seconds.
				if(damage < 0){
						stateWait.Countdown(3.0f);	//longer to get to falling section
				}
				
				foreach(NewConveyerBelt belt in belts){
						belt.move = new Vector3(0,0,0);
						belt.grip.isLocked = false;
				}
				uvUpdate.uvMaterials[uvBeltIdx].timeScale = 0.0f;
				
				if(damage < 0){
						// Halves both the central update's time scale and Unity's Time.timeScale.
						SharedInfo.centralUpdate.SetTimeScale(0.5f, name + " hitPoints<0 ");
						Time.timeScale = 0.5f;
				}
				
				bossHealth.SetHitPoints(damage);
				// Clearing hitReact lets the next grip in FACE register a hit.
				hitReact = false;	//first hit will count!
		}
	
		public override void CentralUpdate(float dt)
		{
				if(inIntro){return;}
			
				// The first update after the intro hides all belt setups and starts a 5 second
				// wait before the state machine acts.
				if(!initialSetup){
						ClearBeltSetup();
						initialSetup = true;
						stateWait.Countdown(5.0f);
				}
				
				//Lighting
				start.enabled = SharedInfo.mainPlayer.z < 50.0f;
				alert.enabled = SharedInfo.mainPlayer.z > 50.0f;
				if(alert.enabled){
						alert.intensity = (SharedInfo.mainPlayer.z - 40.0f) / 30.0f;
						if(!bossAudio.IsPlayingIndex(4)){
								bossAudio.PlayAudioIndex(4);							//long version. just plaing a sweet vocal track
						}
				}
				
				//Animations
				if(state == BossState.CLIMB || state == BossState.BELTS){
						// When the idle timer expires, a random animation plays only if audio 4 is
						// silent; Idle is queued after it and the timer rearms for 5 to 8 seconds.
						if(idleAnims.RunEnd(dt) && !bossAudio.IsPlayingIndex(4)){
								boss.CrossFade(bossIdle.GetNextRandom());
								boss.CrossFadeQueued("Idle");
								idleAnims.Countdown(Random.Range(5.0f, 8.0f));
						}
						// Voice lines follow the animations: Laugh plays audio 0 and Sweat plays
						// audio 5, each started only if it isn't already playing.
						if(boss.IsPlaying("Laugh") && !bossAudio.IsPlayingIndex(0)){
								bossAudio.PlayAudioIndex(0);
						}
						if(boss.IsPlaying("Sweat") && !bossAudio.IsPlayingIndex(5)){
								bossAudio.PlayAudioIndex(5);
						}
				}
				
				//And then the big case for stateMachine:
				if(stateWait.isRunning){
						//Used for multi-state stuff:
						if(stateWait.RunEnd(dt)){
								if(state == BossState.BELTS){
										//switch do/dos...
										beltsOn = !beltsOn;
										
										//Make sure its worth it...
										if(beltsOn){
												// Belts switch on only if at least one belt is
												// gripped. Otherwise beltsOn flips back, the check
												// repeats in 0.1 seconds, and the return skips this
												// frame's hit and fall checks.
												bool anyGripped = false;
												foreach(NewConveyerBelt belt in belts){
														if(belt.grip.isGrip){
																anyGripped = true;	//could def. be an if, but I don't want to screw it up
														}
												}
												if(!anyGripped){
														beltsOn = !beltsOn;
														stateWait.Countdown(0.1f);	//important, will void infinite bad recursion
														return;
												}
										}
										
										//do ons
										if(beltsOn){
												// At speed 25 the texture scrolls at 25 / 4 = 6.25,
												// and the belts run for 6 / 25 = 0.24 seconds before
												// the next expiry stops them for 1 second.
												float belt_speed = 25.0f;
												foreach(NewConveyerBelt belt in belts){	
														belt.move = new Vector3(0.0f, 0.0f, belt_speed);
														belt.grip.isLocked = true;
												}
												uvUpdate.uvMaterials[uvBeltIdx].timeScale = belt_speed / 4.0f;
												stateWait.Countdown(6.0f / belt_speed);
												
												// Ends every patrol's pause each time the belts
												// start.
												foreach(PatrolScript patrol in patrols){
														patrol.pause.End();
												}
										}//do offs
										else{
												foreach(NewConveyerBelt belt in belts){
														belt.move = new Vector3(0,0,0);
														belt.grip.isLocked = false;
												}				
												uvUpdate.uvMaterials[uvBeltIdx].timeScale = 0.0f;
												stateWait.Countdown(1.0f);
										}
								}else if(state == BossState.FACE){
										// hitReact is true on the wait that follows a hit, so the
										// throw animation matches the button still gripped,
										// checked left, then right, then top, and audio 1 plays.
										if(hitReact){	//first timer prevent initial thrust
												if(left.grip.isGrip){
														boss.CrossFade("Throw_Left");
												}else if(right.grip.isGrip){
														boss.CrossFade("Throw_Right");
												}else if(top.grip.isGrip){
														boss.CrossFade("Throw_Top");
												}
												idleAnims.Countdown(Random.Range(5.0f, 8.0f));
												bossAudio.PlayAudioIndex(1);
										}
								}else if(state == BossState.REJECTION){		//last flip
										// When the REJECTION wait ends, the player is snapped to
										// endRejection, control is returned and the fight resumes
										// in BELTS.
										SharedInfo.mainPlayerController.ForcePosition(endRejection.position);
										SharedInfo.mainPlayerController.StopForcedMovement();
									
										scrolling.yCapTop = 10.0f;
										scrolling.distanceModifier = 1.5f;
										
										state = BossState.BELTS;
								}
						}else if(state == BossState.REJECTION){
								// The player position and camera cap are blended by percent: at 1
								// the player is at startRejection with yCapTop 40, and at 0 at
								// endRejection with yCapTop 10.
								float percent = stateWait.GetPercent();
								SharedInfo.mainPlayerController.ForcePosition(startRejection * percent + 
										endRejection.position * (1.0f - percent));
								
								scrolling.yCapTop = 40.0f * percent + 10.0f * (1.0f - percent);
								
								// With every button OFF, the path plays Death at time scale 0.3,
								// and each explosion that isn't awake respawns 10 units in front
								// of its button with a SPLODE sound.
								if(left.OFF && right.OFF && top.OFF){				//time scale fun
										if(!boss.IsPlaying("Death")){
												boss.CrossFade("Death");
										}
										SharedInfo.centralUpdate.SetTimeScale(0.3f, name + " Death<0 ");
										idleAnims.Countdown(Random.Range(5.0f, 8.0f));
										if(!bossExplosion[0].isAwake){
												bossExplosion[0].SpawnInSpace(left.grip.myPosition + new Vector3(0.0f, 0.0f, -10.0f));
												SharedInfo.audioMarket.PlayEffect(SharedInfo.mainPlayer, AudioEffect.AudioEffectType.SPLODE);
										}
										if(!bossExplosion[1].isAwake){
												bossExplosion[1].SpawnInSpace(right.grip.myPosition + new Vector3(0.0f, 0.0f, -10.0f));
												SharedInfo.audioMarket.PlayEffect(SharedInfo.mainPlayer, AudioEffect.AudioEffectType.SPLODE);
										}
										if(!bossExplosion[2].isAwake){
												bossExplosion[2].SpawnInSpace(top.grip.myPosition + new Vector3(0.0f, 0.0f, -10.0f));
												SharedInfo.audioMarket.PlayEffect(SharedInfo.mainPlayer, AudioEffect.AudioEffectType.SPLODE);
										}
								}
						}
				}else if(state == BossState.BELTS){	//multi-state: only universal entrance
						// In BELTS, any frame with no running wait restarts the toggle cycle 0.1
						// seconds later, which is how the state continues after REJECTION.
						stateWait.Countdown(0.1f);
				}
				
				//Everything else that doesn't depend on timer
				//Hit for face
				if(!stateWait.isRunning && !hitReact && state == BossState.FACE && !boss.IsPlaying("Hit")){
						if(left.grip.isGrip || right.grip.isGrip || top.grip.isGrip){
								boss.Play("Hit");
								if(left.grip.isGrip && !left.OFF){
										left.display.sharedMaterial = bossButtonOff;
										bossExplosion[0].SpawnInSpace(left.grip.myPosition + new Vector3(0.0f, 0.0f, -10.0f));
										SharedInfo.audioMarket.PlayEffect(SharedInfo.mainPlayer, AudioEffect.AudioEffectType.SPLODE);
										bossAudio.PlayAudioIndex(6);
										left.OFF = true;
								}else if(right.grip.isGrip && !right.OFF){
										right.display.sharedMaterial = bossButtonOff;
										bossExplosion[1].SpawnInSpace(right.grip.myPosition + new Vector3(0.0f, 0.0f, -10.0f));
										SharedInfo.audioMarket.PlayEffect(SharedInfo.mainPlayer, AudioEffect.AudioEffectType.SPLODE);
										bossAudio.PlayAudioIndex(6);
										right.OFF = true;
								}else if(top.grip.isGrip && !top.OFF){
										top.display.sharedMaterial = bossButtonOff;
										bossExplosion[2].SpawnInSpace(top.grip.myPosition + new Vector3(0.0f, 0.0f, -10.0f));
										SharedInfo.audioMarket.PlayEffect(SharedInfo.mainPlayer, AudioEffect.AudioEffectType.SPLODE);
										bossAudio.PlayAudioIndex(6);
										top.OFF = true;									
								}
								bossAudio.PlayAudioIndex(7);
								stateWait.Countdown(1.0f);
								hitReact = true;
						}
				}
				
				//SPECIAL CASE- FELL OFF
				if(SharedInfo.mainPlayer.y < -20.0f && !scrolling.waitForCamera){	//In general, boss only interacts with main player (6/19/13)
						if(scrolling.heightOffsetUp != 0.0f || scrolling.distanceModifier != 2.0f){
								ClearBeltSetup();
								bossAudio.PlayAudioIndex(0);
								boss.CrossFade("Laugh");
								boss.CrossFadeQueued("Idle");
								idleAnims.Countdown(Random.Range(5.0f, 8.0f));
								state = BossState.CLIMB;
								
								scrolling.distanceHome = 22.0f;
								scrolling.heightOffsetUp = 0.0f;
								scrolling.SetEulers(new Vector3(350,0,0));
								scrolling.distanceModifier = 2.0f;
								
								foreach(NewConveyerBelt belt in belts){
										belt.move = new Vector3(0,0,0);
										belt.grip.isLocked = false;
								}
								uvUpdate.uvMaterials[uvBeltIdx].timeScale = 0.0f;
								
								foreach(Collider c in noIntro){c.enabled = false;}	//re-Intro 		
						}					
				}
		}	
		
		/// <summary>
		/// Only Player colliders act. Id 0 enters BELTS, chooses the belt setup and calls
		/// LoadStart(13) if all buttons are OFF; id 1 enters FACE; ids 3 and 4 play audio 6. Every
		/// id then updates the background renderers.
		/// </summary>
		public void RemoteTrigger(Collider other, int id)
		{		
				//0- throw into boss mode
				//1- boss can now recieve hits
				//2- grad level for boss (set at least)
				//3- right wing
				//4- left wing
			
				if(hitPoints < 0){return;}
			
				if(other.CompareTag("Player")){
						if(id == 0){
								// heightOffsetUp is 4 only after this branch has run, so entering
								// the trigger again does nothing until a fall or Throw sets it
								// back to 0.
								if(scrolling.heightOffsetUp != 4.0f){
                                    boss.CrossFadeQueued("Idle");
										SharedInfo.mainPlayerController.StopForcedMovement();
										SharedInfo.mainPlayerController.RecoverBlock();
										state = BossState.BELTS;
									
										scrolling.yCapTop = 10.0f;
										scrolling.heightOffsetUp = 4.0f;
										scrolling.distanceModifier = 1.5f;
										scrolling.SetEulers(new Vector3(360,0,0));
										
										stateWait.Countdown(0.5f);
										
										if(left.OFF && right.OFF && top.OFF){
												LoadingFader.GetFader().LoadStart(13);
										}
										foreach(Collider c in noIntro){c.enabled = true;}
										
										ResetBeltSetup();
                                        bossAudio.PlayAudioIndex(6);
								}									
						}else if(id == 1){
                               boss.CrossFade("Idle");
								idleAnims.Countdown(Random.Range(5.0f, 8.0f));
								state = BossState.FACE;
									
								scrolling.yCapTop = 40.0f;
								scrolling.distanceModifier = 8.0f;
								// Ending the wait stops any belt cycle, so the FACE hit check can
								// run on the next update.
								stateWait.End();
						}else if(id == 3 || id == 4){
								bossAudio.PlayAudioIndex(6);
						}
						// Ids 1 and 2 show only level 0, with the OFF material. Id 0 shows level 0
						// with ON and level 1 with OFF. Id 3 shows levels 1 and 2 with ON and
						// level 3 with OFF. Id 4 shows level 3 with ON and level 2 with OFF. Other
						// levels keep their settings.
						foreach(GraduatedRendering gr in graduatedRender){
								foreach(Renderer re in gr.renderers){
										if(id == 2 || id == 1){
												re.enabled = gr.graduateLevel == 0;
												re.sharedMaterial = gr.OFF;
										}
										else if(id == 0){
												switch(gr.graduateLevel){
														case 0:
																re.enabled = true;
																re.sharedMaterial = gr.ON;
																break;
														case 1:
																re.enabled = true;
																re.sharedMaterial = gr.OFF;
																break;
														case 2:
																re.enabled = false;
																re.sharedMaterial = gr.OFF;
																break;
														case 3:
																re.enabled = false;
																re.sharedMaterial = gr.OFF;
																break;							
												}
										}
										else if(id == 3){
												switch(gr.graduateLevel){
														case 0:
																re.enabled = false;
																re.sharedMaterial = gr.OFF;
																break;
														case 1:
																re.enabled = true;
																re.sharedMaterial = gr.ON;
																break;
														case 2:
																re.enabled = true;
																re.sharedMaterial = gr.ON;
																break;
														case 3:
																re.enabled = true;
																re.sharedMaterial = gr.OFF;
																break;							
												}
										}
										else if(id == 4){
												switch(gr.graduateLevel){
														case 0:
																re.enabled = false;
																re.sharedMaterial = gr.OFF;
																break;
														case 1:
																re.enabled = false;
																re.sharedMaterial = gr.OFF;
																break;
														case 2:
																re.enabled = true;
																re.sharedMaterial = gr.OFF;
																break;
														case 3:
																re.enabled = true;
																re.sharedMaterial = gr.ON;
																break;							
												}
										}								
								}
						}
				}
		}
}
