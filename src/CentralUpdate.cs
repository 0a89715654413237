/*
 * Runs a central per-frame loop for every CUMonoBehaviour in the scene and owns the game's pause
 * state. Members are found and cached, then dispatched by updateType: CONSTANT every frame while
 * awake, SLOW on a staggered schedule once per framesPerSlow frames, LATE from LateUpdate and
 * FIXED from FixedUpdate. GAME-layer members stop while paused, and members on other layers keep
 * running. The first Update calls StartGame, delta is held at zero during startup and level
 * loading, and the loading messages pause and disable the component until loading completes.
 */
using UnityEngine;
using System;

public class CentralUpdate : MonoBehaviour
{
    public bool blockPause = false;
    private bool _pauseGame = false;
    public float gameScale = 1;
    public float dtScale;
    /// <summary>
    /// SLOW members run once per this many frames and get the frame delta multiplied by it; at 30
    /// frames per second a value of 10 gives about three updates per second with a delta near 0.33.
    /// It is used as a modulus, so it must not be zero.
    /// </summary>
    public int framesPerSlow = 10;
    /// <summary>
    /// Number of opening Update frames forced to zero delta; it keeps counting down below zero
    /// while the level load wait holds delta at zero.
    /// </summary>
    public int zeroFrameStart = 15;
    public CUMonoBehaviour[] fullRoster;
    private CUMonoBehaviour[] lateAdditions;
    private Rigidbody[] pausePhysics;
    private bool garbageCollected = false;
    private float slowDelta = 0;
    private float patrolTime = 0;
    private int frameCount = 0;
    private bool startGame = false;
    public bool startPause = false;
    public float fpsTimeScale;
    public float baseTimeScale;

    /// <summary>
    /// Caps the frame rate at 30, registers this instance as SharedInfo.centralUpdate and takes the
    /// first snapshot of members and Rigidbodies; objects created later are not included until
    /// RestockRoster runs.
    /// </summary>
    void Awake()
    {
        Messenger.Invoke("qualityCheck");
        Application.targetFrameRate = 30;
        SharedInfo.centralUpdate = this;
        fullRoster = FindObjectsOfType(typeof(CUMonoBehaviour)) as CUMonoBehaviour[];
        pausePhysics = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
        Messenger<int>.AddListener("loading:destroy", LoadingLevel);
        Messenger.AddListener("loading:shared", LoadingShared);
        Messenger.AddListener("loading:complete", LoadingCompelte);
    }
    void OnDestroy()
    {
        Messenger<int>.RemoveListener("loading:destroy", LoadingLevel);
        Messenger.RemoveListener("loading:shared", LoadingShared);
        Messenger.RemoveListener("loading:complete", LoadingCompelte);
    }
    /// <summary>
    /// Runs once from the first Update: broadcasts startGame, destroys Animation components that
    /// have no clip, and starts the level load wait buffer, which Update treats as a zero-delta
    /// period.
    /// </summary>
    void StartGame()
    {
        Messenger.Invoke("startGame");

        Animation[] allAnimations = FindObjectsOfType(typeof(Animation)) as Animation[];
        foreach (Animation anime in allAnimations)
        {
            if (anime != null && anime.clip == null)
            {
                DestroyImmediate(anime);
            }
        }

        startGame = true;
        if (SharedInfo.sharedSettings != null)
        {
            SharedInfo.sharedSettings.levelLoadWait.StartBuffer();
        }
        AudioListener[] audioListen = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
        // Listeners are enabled only when fewer than three exist, and the one on the object named
        // _FadeToBlack is left as it is.
        if (audioListen.Length < 3)
        {
            {
                foreach (AudioListener myListen in audioListen)
                {
                    if (myListen.name != "_FadeToBlack")
                        myListen.enabled = true;
                }
            }
        }
        if (startPause)
        {
            Pause();
        }
    }
    /// <summary>
    /// Needed after CUMonoBehaviours or Rigidbodies are created or destroyed, because every update
    /// loop and Pause iterate these cached arrays.
    /// </summary>
    public void RestockRoster()
    {
        fullRoster = FindObjectsOfType(typeof(CUMonoBehaviour)) as CUMonoBehaviour[];
        pausePhysics = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
    }

    /// <summary>
    /// Passes dt unchanged; a GAME-layer member is skipped while paused, while members on any other
    /// layer keep updating, which lets menus run during a pause.
    /// </summary>
    void CallCentralUpdate(int rosterIdx, float dt)
    {
        dtScale = 1;
        if (fullRoster[rosterIdx].updateLayer == UpdateLayer.GAME)
        {
            dtScale *= gameScale;
            if (!_pauseGame)
            {
                fullRoster[rosterIdx].CentralUpdate(dt);
            }
        }
        else
        {
            fullRoster[rosterIdx].CentralUpdate(dt);
        }
    }

    /// <summary>
    /// Returns (patrolTime + offset - count * duration) / duration; with patrolTime 7, offset 1,
    /// duration 2 and count 3 this is (8 - 6) / 2 = 1.
    /// </summary>
    public float StartPatrolCheck(float offset, float duration, int count)
    {
        float cTime = patrolTime + offset;
        cTime -= (count * duration);
        return cTime / duration;
    }
    public float GetTimeScaled()
    {
        return (baseTimeScale);
    }
    public void SetTimeScale(float timeScaleIn, string myName)
    {
        baseTimeScale = timeScaleIn;
        Time.timeScale = timeScaleIn * fpsTimeScale;
    }
    void Update()
    {
        fpsTimeScale = 1;
        if (!startGame)
        {
            StartGame();
        }
        if (Time.timeScale > 1)
        {
            SetTimeScale(1, "WTF scale");
        }
        float deltatime = Time.deltaTime;

        // Delta is zero while zeroFrameStart is positive or the level load wait runs; this zero
        // also reaches patrolTime and every roster call below.
        if (zeroFrameStart > 0 || (SharedInfo.sharedSettings != null && SharedInfo.sharedSettings.levelLoadWait.running))
        {
            deltatime = 0;
            zeroFrameStart--;
            if (!garbageCollected)
            {
                garbageCollected = true;
                System.GC.Collect();
            }
        }
        else if (_pauseGame && startPause)
        {
            // Lifts the pause that StartGame set for startPause once normal frames begin.
            UnPause();
            startPause = false;
        }
        if (SharedInfo.effectsMarket != null)
        {
            SharedInfo.effectsMarket.CheckPreLoad();
        }

        if (!_pauseGame)
        {
            Messenger<float>.Invoke("centralUpdate", (deltatime * gameScale));
        }

        // Not touched by pause - includes menus and particle
        if (SharedInfo.interaction != null)
        {
            SharedInfo.interaction.InteractionUpdate(deltatime);
        }
        for (int iters = 0; iters < fullRoster.Length; iters++)
        {
            if (fullRoster[iters].updateType == UpdateType.CONSTANT)
            {
                if (fullRoster[iters].isAwake)
                {
                    CallCentralUpdate(iters, deltatime);
                }
            }
        }

        patrolTime += deltatime;
        frameCount++;
        slowDelta += deltatime;
        for (int iters = 0; iters < fullRoster.Length; iters++)
        {
            // Member i fires when frameCount + i is a multiple of framesPerSlow, so with 10
            // members and framesPerSlow 10 each frame serves one member and each member fires once
            // every ten frames.
            if ((frameCount + iters) % framesPerSlow == 0)
            {
                if (fullRoster[iters].updateType == UpdateType.SLOW)
                {
                    // The delta is this frame's delta times framesPerSlow, an estimate of the time
                    // since that member's last slow update.
                    CallCentralUpdate(iters, (deltatime * framesPerSlow));
                }
                else if (fullRoster[iters].updateType == UpdateType.CONSTANT && !fullRoster[iters].isAwake)
                {
                    fullRoster[iters].WakeUp();
                }
                if(iters == 0)
                {
                    slowDelta = 0;
                    frameCount = 0;
                }
            }
        }
    }

    void LateUpdate()
    {

        float deltatime =  Time.deltaTime;
        for (int iters = 0; iters < fullRoster.Length; iters++)
        {
            if (fullRoster[iters].updateType == UpdateType.LATE)
            {
                CallCentralUpdate(iters, deltatime);
            }
        }
    }

    void FixedUpdate()
    {
        for (int iters = 0; iters < fullRoster.Length; iters++)
        {
            if (fullRoster[iters].updateType == UpdateType.FIXED)
            {
                CallCentralUpdate(iters, Time.fixedDeltaTime);
            }
        }
    }
    public void LoadingCompelte()
    {
        enabled = true;
    }
    public void LoadingShared() { }
    public void LoadingLevel(int level)
    {
        Pause();
        enabled = false;
    }

    public void SetPause(bool pauseIn)
    {
        if (pauseIn)
        {
            Pause();
        }
        else
        {
            UnPause();
        }
    }

    /// <summary>
    /// Sleeps each Rigidbody from the last roster scan, pauses shared animations and broadcasts
    /// pause true; the flag also stops GAME-layer members and the centralUpdate message.
    /// </summary>
    public void Pause()
    {

        _pauseGame = true;
        SharedInfo.tintManager.Death();
        for (int iters = 0; iters < pausePhysics.Length; iters++)
        {
            pausePhysics[iters].Sleep();
        }
        if (SharedInfo.sharedSettings != null)
        {
            SharedInfo.sharedSettings.PauseAnimation();
        }
        Messenger<bool>.Invoke("pause", true);
    }

    public void UnPause()
    {

        _pauseGame = false;
        SharedInfo.tintManager.Respawn();
        for (int iters = 0; iters < pausePhysics.Length; iters++)
        {
            pausePhysics[iters].WakeUp();
        }
        if (SharedInfo.sharedSettings != null)
        {
            SharedInfo.sharedSettings.UnPauseAnimation();
        }
        Messenger<bool>.Invoke("pause", false);
    }

    public bool IsPaused()
    {
        return _pauseGame;
    }
}
