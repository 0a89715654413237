/*
 * Plays a comic page by page, revealing its frames one at a time on a timer. StartPage resets
 * every frame of every page through Clear, sets frameIdx to -1 and waits `wait` seconds. Each time
 * timer finishes, CentralUpdate moves to the next frame, turns it on and restarts timer with that
 * frame's timeOnScreen; between expiries it runs the frame's entrance effect. After the last frame
 * EndPage sets hasEnded, and NextPage starts a 0.2 s fadeOut whose end calls Transition to start
 * the following page.
 */
using System;
using UnityEngine;

public class Comic : CUMonoBehaviour 
{
	public Camera uiCamera;
	public ComicPage[] pages;
	private Color tmpColor;
	private Color onColor = new Color(1,1,1,1);
	private Color offColor = new Color(1,1,1,0);
	private Color mehColor = new Color(0.8f,0.8f,0.8f,0.8f);
	private int pageIdx = 0;
	private int frameIdx = 0;
	private Timer timer;
	public float wait = 2;
	public bool hasEnded = false;
	private Timer fadeOut;

	void Start()
	{
		tmpColor = offColor;
		pageIdx=0;
		StartPage();
	}
	
	private void Clear()
	{
		hasEnded = false;
		tmpColor = Color.black;
		tmpColor.a = 0;
		foreach (ComicPage page in pages)
		{
			foreach(ComicFrame frame in page.frames)
			{
				frame.Start();
				frame.SetColor(tmpColor);
				frame.myObject.active=false;
				frame.HideText();
				frame.ON=false;
			}	
		}
	}
	
	public override void CentralUpdate( float dt )
	{
		// While fadeOut runs, every frame of the current page is blended between onColor and
		// offColor by GetPercent (1 gives onColor, 0 transparent), with its text hidden.
		if(fadeOut.isRunning)
		{
			bool endFade = fadeOut.RunEnd(dt);
			float percent = fadeOut.GetPercent();
			if(percent > 0)
			{
				tmpColor = (onColor*percent) + offColor*(1-percent);
			}
			else
			{
				tmpColor = offColor;
			}
			foreach(ComicFrame frame in pages[pageIdx].frames)
			{
				frame.SetColor(tmpColor);
				frame.HideText();
			}
			if(endFade)
			{
				Transition();
			}
		}
		if(timer.isRunning)
		{
			if(timer.RunEnd(dt))
			{
				if(pageIdx < pages.Length)
				{
					// A sliding frame is snapped to the origin before the next frame starts, even
					// if its slide had not finished.
					if(frameIdx>0 && pages[pageIdx].frames[frameIdx].transition == ComicFrame.FrameTransition.SLIDE)
					{
						pages[pageIdx].frames[frameIdx].myTransform.position = new Vector3(0,0,0);
						Debug.Log("MoveTo 0");
					}
					if(frameIdx < pages[pageIdx].frames.Length-1)
					{
						// hideFrame names another frame on this page to dim to mehColor (0.8 grey
						// at 0.8 alpha) when this one is left; values below 0 dim nothing.
						if(frameIdx > -1 && pages[pageIdx].frames[frameIdx].hideFrame > -1)
						{
							pages[pageIdx].frames[pages[pageIdx].frames[frameIdx].hideFrame].SetColor(mehColor);
						}
						frameIdx++;
					}else{
						// timer is not restarted here, so no more frames advance on this page;
						// NextFrame then returns false and ComicMenu moves on through NextPage.
						EndPage();
						return;
					}
					
					pages[pageIdx].frames[frameIdx].myObject.active=true;
					timer.Countdown( pages[pageIdx].frames[frameIdx].timeOnScreen );

					// FADE frames start transparent and are faded in below; every other transition
					// shows the frame at full colour at once.
					if(pages[pageIdx].frames[frameIdx].transition != ComicFrame.FrameTransition.FADE)
					{
						pages[pageIdx].frames[frameIdx].SetColor(onColor);
					}
					else if(pages[pageIdx].frames[frameIdx].transition == ComicFrame.FrameTransition.FADE)
					{
						tmpColor = offColor;
						pages[pageIdx].frames[frameIdx].SetColor(tmpColor);
					}
				}
			}else{
				// frameIdx is -1 during a page's opening wait, so nothing is drawn until the first
				// frame is reached.
				if(frameIdx<0||pageIdx>pages.Length)
				{
					return;
				}
				// With GetPercent at 0.75, drawIn is 0.5; at 0.5 or lower it is 1, giving full
				// colour.
				float drawIn = Mathf.Clamp( 1-timer.GetPercent(), 0, 0.5f)*2;
				// ON keeps the text, camera shake, soundtrack change and sound to once each time
				// the frame is shown; Clear sets it back to false.
				if(!pages[pageIdx].frames[frameIdx].ON)
				{
					pages[pageIdx].frames[frameIdx].ShowText();
					if(pages[pageIdx].frames[frameIdx].cameraShake)
					{
						SharedInfo.cameraScrolling.ShakeCamera( 0.3f, 2 );
					}
					if(pages[pageIdx].frames[frameIdx].nextSoundtrack)
					{
						SharedInfo.soundtrack.NextLoop();
					}
					if(pages[pageIdx].frames[frameIdx].audio != null)
					{
						pages[pageIdx].frames[frameIdx].audio.PlayEffect(1);
					}
					
					pages[pageIdx].frames[frameIdx].ON = true;
				}
				
				if(pages[pageIdx].frames[frameIdx].transition!=ComicFrame.FrameTransition.INSTANT && pages[pageIdx].frames[frameIdx].transition == ComicFrame.FrameTransition.FADE)
				{
					
					if(drawIn < 1)
					{
						tmpColor = (onColor*drawIn) + offColor*(1-drawIn);
						tmpColor.a = drawIn;
					}else{
						tmpColor = onColor;
					}
					
					pages[pageIdx].frames[frameIdx].SetColor(tmpColor);
				}
				else if(pages[pageIdx].frames[frameIdx].transition == ComicFrame.FrameTransition.SLIDE)
				{
					// Each update moves the frame 15·x·dt toward x = 0, so it eases in: at x = 10
					// and dt 0.02 it moves 3 units, and within 0.1 it snaps to 0.
					if(Mathf.Abs(pages[pageIdx].frames[frameIdx].myTransform.position.x)>0.1f)
					{
						pages[pageIdx].frames[frameIdx].myTransform.position+= new Vector3( -((pages[pageIdx].frames[frameIdx].myTransform.position.x)*15)*dt,0,0);
					}else{
						pages[pageIdx].frames[frameIdx].myTransform.position+= new Vector3( -(pages[pageIdx].frames[frameIdx].myTransform.position.x),0,0);
					}
					Debug.Log("SlideTo ?");
				}
				else if(pages[pageIdx].frames[frameIdx].transition == ComicFrame.FrameTransition.PAN_DOWN)
				{
					// Each step is dt·25/timer.start, so with timer.start at 5 and dt 0.02 the
					// frame drops 0.1 units.
					pages[pageIdx].frames[frameIdx].myTransform.position+= new Vector3(0,-(dt*25)/timer.start,0);
				}
			}
		}
	}
	
	public void EndPage()
	{
		hasEnded = true;
		foreach(ComicFrame frame in pages[pageIdx].frames)
		{
			frame.SetColor(onColor);
		}
	}
	
	/// <summary>
	/// Returns true while a fade is already under way or a new one starts; on the last page it
	/// clears the frames and returns false so the caller can leave the comic.
	/// </summary>
	public bool NextPage()
	{
		if(fadeOut.isRunning)
		{
			return true;
		}else{
			if(pageIdx == pages.Length-1)
			{
				Debug.Log("End");
				Clear();
				return false;
			}
		}
		fadeOut.Countdown(0.2f);
		return true;
	}
	
	/// <summary>
	/// Setting the remaining time to 0.01 makes the next update advance the frame; false means
	/// timer is not running, as after a page's last frame.
	/// </summary>
	public bool NextFrame()
	{
		if(timer.isRunning)
		{
			timer.current = 0.01f;
		}else{
			return false;
		}
		return true;
	}

	public bool Transition()
	{
		pageIdx++;
		StartPage();
		return true;
	}

	/// <summary>
	/// On the first page this restarts the page instead of moving back.
	/// </summary>
	public void PrevPage()
	{
		if(pageIdx != 0)
		{
			pageIdx--;	
		}
		StartPage();
	}
	
	private void StartPage()
	{
		uiCamera.enabled = false;
		frameIdx=-1;
		Clear();
		timer.Countdown(wait);
	}
}

[Serializable]
public class ComicPage
{
	public ComicFrame[] frames;
}

[Serializable]
public class ComicFrame
{
	public enum FrameTransition
	{
		INSTANT,
		FADE,
		SLIDE,
		PAN_DOWN
	}
	public FrameTransition transition;
	public GameObject myObject;
	private Material myMaterial;
	public Transform myTransform;
	private Vector3 positionHome;
	public float timeOnScreen = 0;
	public int hideFrame;
	public Renderer[] textObjects;
	public bool cameraShake = false;
	public AudioEffect audio;
	public bool nextSoundtrack = false;
	public bool ON = false;
	
	public void Start()
	{
		myTransform = myObject.transform;
		positionHome = myTransform.position;
		// sharedMaterial is shared by every renderer using that material, so SetColor tints all of
		// them, not just this frame.
		myMaterial = myObject.renderer.sharedMaterial;
		HideText();
	}

	public void SetColor(Color color)
	{
		if(myMaterial!=null)			
		{
			myMaterial.color = color;
		}
	}
	
	public void ShowText()
	{
		foreach(Renderer text in textObjects)
		{
			text.enabled = true;
		}
	}
	
	public void HideText()
	{
		foreach(Renderer text in textObjects)
		{
			text.enabled = false;
		}
	}
	
}
