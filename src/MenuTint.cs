/*
 * Plays the menu intro. After a one-second timer, the red path or debug mode unlocks and respawns
 * the tint, starts the particles and switches the highlight color. Then move slides from start
 * toward stop on a second timer before save migrations are checked. Nothing advances while the
 * asset bundle wait is running.
 */
using UnityEngine;

public class MenuTint : CUMonoBehaviour
{
	Timer timer;
	Timer moving;
	
	public Transform move;
	public Transform start;
	public Transform stop;
	public AssetBundleWait myWait;

	public ParticleEmitter[] emitters;

	public bool goRed;
	bool running;
	public Material highlightText;
	public Color[] highlightTextColor;

	public  int movingTime = 2;
	
	void Start ()
	{
		timer.Countdown(1);
		move.position = start.position;
		highlightText.color = highlightTextColor[0];
		SharedInfo.tintManager.menuLock = true;
	}

	public void SetGoRed(bool red)
	{
		goRed = red;
		
		if(goRed)
		{
			SharedInfo.soundtrack.NextLoop();
		}
	}
	
	public override void CentralUpdate(float dt)
	{		
		if(myWait.running)
		{
			return;
		}

		if(timer.isRunning)
		{
			if(!running)
			{
				running = true;
			}
			
			if(timer.RunEnd(dt))
			{				
				if(goRed || StatisticTracker.debug)
				{
					SharedInfo.tintManager.menuLock = false;
					SharedInfo.tintManager.Respawn();
					foreach(ParticleEmitter emitter in emitters)
					{					
						emitter.emit = goRed || StatisticTracker.debug;
					}
					
					highlightText.color = highlightTextColor[1];
				}				
	
				// Players still in the START state get twice the slide time.
				if(StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.START))
				{
					moving.Countdown(movingTime*2);
				}
				else
				{
					moving.Countdown(movingTime);
				}
			}
		}		
						
		if(moving.isRunning)
		{
			// Lerping from the current position by a dt-based factor eases the slide, and the
			// timer end snaps it exactly to stop.
			move.position = Vector3.Lerp(move.position,stop.position,dt*moving.start*2);			
			
			if(moving.RunEnd(dt))
			{					
				move.position = stop.position;
				Migrations.CheckMigrations();
			}
		}		
	}
}
