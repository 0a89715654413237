/*
 * Moves a piston between startTarget and endTarget in a PAUSE, PUSH, PAUSE, RETRACT cycle driven
 * by CentralUpdate and one timer. Push and retract take distance divided by the data speed, and
 * each pause takes data.pauseTime. GetPrimitive and CopyData save and restore the two targets'
 * local positions through a PistonPrimitive, and CopyData creates any target that is missing.
 * Nothing moves while the OffSwitch is off.
 */
using UnityEngine;

public class Piston : LevelDataBehavior
{	
		private enum PistonMode{
				PUSH,
				RETRACT,
				PAUSE
		}
	
		public PistonPrimitive data;
		public Transform startTarget;
		public Transform endTarget;
		private float distance;
		private Timer timer;
		private float progress;
		private PistonMode mode;
		private PistonMode nextMode;
		private OffSwitch offSwitch;
		private DangerousObstacle danger;
		private Transform myTransform;
		public bool stopAfterPass = true;

		public override LevelPrimitive GetPrimitive()
		{	
				data.startTarget = startTarget.localPosition;
				data.endTarget = endTarget.localPosition;
				
				return data;
		}
		public override void CopyData(LevelPrimitive dataIn)
		{	
				if(startTarget == null){
						// A new target is parented to the piston's parent, so the local positions
						// from the data are applied relative to that parent.
						startTarget = new GameObject().transform;
						startTarget.transform.parent = transform.parent;
				}
				if(endTarget == null){
						endTarget = new GameObject().transform;
						endTarget.transform.parent = transform.parent;
				}
				
				data = (dataIn as PistonPrimitive);
				
				startTarget.localPosition = data.startTarget;
				endTarget.localPosition = data.endTarget;
		}
		private void Start ()
		{	
				myTransform = transform;
				
				offSwitch = GetComponent("OffSwitch") as OffSwitch;
				
				offSwitch.layerDefault = LayerMask.LayerToName(gameObject.layer);
				offSwitch.TurnOff();				
				
				danger = (GetComponent("DangerousObstacle") as DangerousObstacle);
				// The attack direction is the direction of travel plus 10 upward; for example,
				// travel along +x gives (1, 10, 0).
				danger.attackPack.attackDir = (endTarget.position - startTarget.position).normalized + new Vector3(0,10,0);
				danger.attackPack.damage = 2;
				
				myTransform.position = startTarget.position;
				distance = (startTarget.position - endTarget.position).magnitude;

				mode = PistonMode.PAUSE;
				nextMode = PistonMode.PUSH;
				
				// The piston starts paused, so the first push waits data.pauseTime.
				timer.Countdown(data.pauseTime);
		}

		public override void CentralUpdate(float dt)
		{
				if(offSwitch.OFF){return;}

				if(timer.isRunning){
						timer.RunEnd(dt);
						if(mode == PistonMode.PAUSE){return;}
						// Progress 1 places the piston at startTarget and 0 at endTarget. If 1 -
						// GetPercent is 0.5, a push gives 1 - 0.25 = 0.75, a quarter of the way
						// toward endTarget, while a retract stays at the midpoint.
						progress = 1.0f - timer.GetPercent();
						if(mode == PistonMode.PUSH){
								progress = progress * progress;
								progress = 1.0f - progress;	
						}
						myTransform.position = startTarget.position * progress + endTarget.position * (1.0f - progress);
				}else{
						if(mode == PistonMode.PAUSE){
								// With stopAfterPass set, a retract waits while the piston is
								// below the player's height.
								if(stopAfterPass && nextMode == PistonMode.RETRACT){
										if(myTransform.position.y < SharedInfo.mainPlayer.y){return;}
								}	
								
								mode = nextMode;
								if(mode == PistonMode.PUSH){
										timer.Countdown(distance / data.pushSpeed);
								}else if(mode == PistonMode.RETRACT){
										timer.Countdown(distance / data.retractSpeed);
								}
						}else if(mode == PistonMode.PUSH){
								timer.Countdown(data.pauseTime);

								// The camera shakes only when the impact point is on screen or
								// just above it.
								if(SharedInfo.cameraFocus.OnScreen(myTransform.position)
								|| SharedInfo.cameraFocus.JustAboveScreen(myTransform.position)){
										SharedInfo.cameraScrolling.ShakeCamera(0.3f, 2.0f);
								}

								Vector3 loc = endTarget.position;
								SharedInfo.audioMarket.PlayEffect(loc, AudioEffect.AudioEffectType.PISTON);
								SharedInfo.audioMarket.PlayEffect(loc, AudioEffect.AudioEffectType.THUD);
								
								mode = PistonMode.PAUSE;
								nextMode = PistonMode.RETRACT;
						}else if(mode == PistonMode.RETRACT){
								timer.Countdown(data.pauseTime);
								danger.attackPack.damage = 2;
								
								mode = PistonMode.PAUSE;
								nextMode = PistonMode.PUSH;
						}	
				}	
		}
}
