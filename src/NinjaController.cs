using UnityEngine;

/**
 * NinjaController is the central stateful component for controllering movement and actions.
 **/
public class NinjaController : CUMonoBehaviour, Attacker
{
    /// <summary>
    /// Starting health; Start and Respawn both copy it into currentHitPoints, which is the value
    /// damage is actually taken from.
    /// </summary>
    public int hitPoints = 1;
    public SpawnPoint spawnPoint;
    private int currentHitPoints;
    /// <summary>
    /// A single AttackPack reused for every contact hit the ninja deals. Its type, direction and
    /// damage are overwritten before each tmp.Attack call, and gripping a surface sets its type to
    /// OBSTACLE.
    /// </summary>
    private AttackPack stomp;

    //ranged attack
    public BowAim bow;
    
    //melee attack
    public NinjaSlash attackSlash;
    /// <summary>
    /// Ring of 10 pending attack countdowns. MyAttack fills it, CheckDelayedAttack drains it, and
    /// StopAttacks clears it. A slot holding -1 is idle.
    /// </summary>
    private float[] attackDelays;
    /// <summary>
    /// Next slot MyAttack writes to. It wraps at 10, so an eleventh pending attack overwrites the
    /// oldest slot.
    /// </summary>
    private int attackDelayIdx;
    /// <summary>
    /// Length of the window after a delayed attack fires; CheckDelayedAttack restarts
    /// attackCooldown with it.
    /// </summary>
    public float attackCooldownDuration = 0.2f;
    private Timer attackCooldown;
    
    //wall-grip controls
    public Vector3 gripHoldOffset;
    /// <summary>
    /// Moved to each newly gripped position in OnTriggerEnter and shared through
    /// SharedInfo.lastGrip in Start.
    /// </summary>
    public Transform lastGrip;
    private CapsuleCollider myCollider;
    /// <summary>
    /// True while attached to a surface. It is set together with a non-null gripped in
    /// OnTriggerEnter and cleared together with it in GripRelease.
    /// </summary>
    public bool isGrip;
    private Timer gripTime;
    /// <summary>
    /// While running, Grip triggers are ignored. Boost and GripRelease both restart it, so a launch
    /// does not immediately re-grip the surface it left.
    /// </summary>
    private Timer gripCooldown;
    private float gripCooldownDuration = .13f;
    private Gripable gripped;
    private Vector3 gripOffset;
    /// <summary>
    /// Copied from the gripped surface. AimRestrictions, the aim animation and the wall-jump effect
    /// all branch on it.
    /// </summary>
    public GripType gripType;

    //movement state variables
    private bool isBoost;
    /// <summary>
    /// Length of the current boost. MoveNinja calls EndBoost once it runs out, and gravity resumes
    /// after that.
    /// </summary>
    private Timer boostTime;
    private bool touchHold;
    public float boostDuration;

    /// <summary>
    /// Hurt state set by Ouch. Grip, fall recovery, Hide and BoostFromPortal clear it. Stomps made
    /// while it is set deal 0 damage and bounce the ninja instead.
    /// </summary>
    public bool isFreefall;
    /// <summary>
    /// Gates FallRecover. Long countdowns (20) hold recovery off, and short ones (0.2, 0.5) only
    /// delay it.
    /// </summary>
    private Timer recoverCooldown;

    //movement hit controls
    private Timer ouchCooldown;
    /// <summary>
    /// Counts OnTriggerStay calls so only every framesPerSlow-th call is processed.
    /// </summary>
    private int stayCount;
    /// <summary>
    /// Short window after a launch that hits targets. While it runs, Boost plays attack audio and
    /// DragMode keeps the close camera and the slow time scale.
    /// </summary>
    private Timer killCam;
    /// <summary>
    /// Death sequence. While it runs, input is skipped and the ninja drifts; when it ends, Death is
    /// called.
    /// </summary>
    private Timer deathCam;
    /// <summary>
    /// DragMode compares the current time scale to these exact values to tell whether a slow-motion
    /// effect still needs undoing.
    /// </summary>
    private float killCamSlowMo = 0.5f;
    private float focusSlowMo = 0.4f;

    //physics controls
    private Vector2 aimVector;
    /// <summary>
    /// Simulated position, velocity, acceleration and terminal velocity. The transform is copied
    /// from motion.position each update, so writes should go to motion first.
    /// </summary>
    public MotionPoint motion;
    /// <summary>
    /// Base speed unit. Launches multiply it, and boosts raise motion.terminalVelocity above it
    /// temporarily.
    /// </summary>
    public float terminalVelocity = 11.0f;
    /// <summary>
    /// Clamps x to [1.2, 8.8] in MoveNinja. Many expressions below use "5 - x" to point toward the
    /// middle of that range, e.g. at x = 8 the result -3 points left.
    /// </summary>
    public bool guardScreenWidth = true;
    public Vector3 gravity;
    /// <summary>
    /// Acceleration applied this frame. CentralUpdate resets it to gravity each frame, and
    /// MoveNinja zeroes it while boosting.
    /// </summary>
    private Vector3 useGravity;
    private bool shouldDecay;
    public float wallGravity;
    
    //Important references
    private Transform myTransform;
    public Vector3 hideSpot = new Vector3(0,-30,0);
    /// <summary>
    /// Set by Respawn. CentralUpdate does nothing else until the camera reports it has finished,
    /// then calls Show.
    /// </summary>
    private bool waitForCamera;
    public bool hidePlayer;
    /// <summary>
    /// Makes StartGame run only on the first update while the game is on.
    /// </summary>
    private bool startGame;
    public SpawnType spawnType;
    /// <summary>
    /// While running, MoveNinja is skipped. It is used for forced movement (20), pausing (30) and
    /// the short freeze after a fall recovery (0.2).
    /// </summary>
    private Timer pauseMove;

    public bool updateCameraDistanceHome;//this is relevant to vertical orientation so the camera moves back


    /// <summary>
    /// Chooses which saved gate spawn Start uses.
    /// </summary>
    public enum SpawnType
    {
        START,
        BOSS
    }

    /// <summary>
    /// Registers in Awake so other components can find the controller before any Start runs.
    /// </summary>
    void Awake()
    {
        SharedInfo.mainPlayerController = this;
    }

    /// <summary>
    /// isAwake is set on the animation, the slash and this component together.
    /// </summary>
    public void SetIsAwake()
    {
        SharedInfo.sharedSettings.playerAnimation.isAwake = true;
        attackSlash.isAwake = true;
        isAwake = true;
    }
	
	/// <summary>
	/// Timers are primed here before any update can read them, and the spawn point is resolved from
	/// the saved gate progress.
	/// </summary>
	void Start ()
    {
        SharedInfo.lastGrip = lastGrip;

        myTransform = transform;
        stomp = new AttackPack();
        stomp.attackType = AttackPack.AttackType.STOMP;
        stomp.damage = 2;
        currentHitPoints = hitPoints;
        boostTime.Countdown(boostDuration);

        SharedInfo.mainPlayer = transform.position;
        // Sized to match the 10 slots MyAttack and CheckDelayedAttack cycle through.
        attackDelays = new float[10];

        // Each cooldown is given its duration and then ended at once, so it begins in the ended
        // state and later restarts do not need the duration passed again.
        attackCooldown.Countdown(attackCooldownDuration);
        attackCooldown.End();
        gripCooldown.Countdown(gripCooldownDuration);
        gripCooldown.End();
        ouchCooldown.Countdown(0.4f);
        ouchCooldown.End();

        SharedInfo.sharedSettings.playerAnimation.PlayBoost(false, motion.velocity);

        SpawnPoint tmpSpawn = null;
        // BOSS takes the saved spawn of the last gate and START takes gate 0. When no saved spawn
        // is returned, the inspector-assigned spawnPoint is kept.
        if (spawnType == SpawnType.BOSS)
        {
            tmpSpawn = SharedInfo.verticalGating.GetSavedSpawn(SharedInfo.verticalGating.gates.Length - 1);
        }
        if (spawnType == SpawnType.START)
        {
            tmpSpawn = SharedInfo.verticalGating.GetSavedSpawn(0);
        }
        if (tmpSpawn != null)
        {
            spawnPoint = tmpSpawn;
        }

        SharedInfo.mainPlayer = myTransform.position;

        // Removed again in OnDisable so a disabled controller stops receiving pause messages.
        Messenger<bool>.AddListener("pause", Pause);
	}

    void OnDisable()
    {
        Messenger<bool>.RemoveListener("pause", Pause);
    }

    /// <summary>
    /// Parks the ninja hidden at the spawn point with a downward fly pose. Hide sets hidePlayer, so
    /// CentralUpdate returns early until Show or BoostFromPortal reveals the ninja.
    /// </summary>
    private void StartGame()
    {
        startGame = true;
        Hide(spawnPoint.myTransform.position);
        SharedInfo.sharedSettings.playerAnimation.PlayFly(new Vector3(0, -1, 0));
        SharedInfo.sharedSettings.playerAnimation.CentralUpdate(0);
    }

    /// <summary>
    /// GripRelease must run before Hide, because it returns without doing anything once hidePlayer
    /// is set. Hide also writes the spawn position into SharedInfo.mainPlayer, and that is where
    /// CentralUpdate shows the ninja once the camera wait ends.
    /// </summary>
    public void Respawn()
    {
        if (SharedInfo.scoreboard != null)
        {
            SharedInfo.scoreboard.Death();
        }
        GripRelease();

        currentHitPoints = hitPoints;
        Hide(spawnPoint.myTransform.position);
        SharedInfo.cameraScrolling.WaitForCamera(true);
        waitForCamera = true;
        StatisticTracker.Respawn();

        // Blocks fall recovery for a long time after reappearing.
        recoverCooldown.Countdown(20);
    }
	
    public Transform GetTransform()
    {
        return myTransform;
    }

    /// <summary>
    /// Limits a launch vector according to the surface side, so the ninja is pushed away from the
    /// surface it clings to. Aims that are not gripping pass through unchanged.
    /// </summary>
    private Vector2 AimRestrictions(Vector2 aim)
    {
        if (isGrip)
        {
            if (gripType == GripType.BOTTOM)
            {
                // BOTTOM works in the grip's local space so tilted surfaces are handled. Downward
                // aims are shrunk to length 1, and flat aims are scaled down.
                aim = gripped.gripHold.InverseTransformDirection(aim);
                if (aim.y < 0)
                {
                    aim = aim.normalized;
                }
                if (aim.y < Mathf.Abs(aim.x))
                {
                    // Example: local aim (3, 1) has magnitude about 3.16, so it is multiplied by
                    // (1 / 3.16) * 2 ≈ 0.63, giving about (1.9, 0.63).
                    aim *= (aim.y / aim.magnitude) * 2.0f;
                }
                aim = gripped.gripHold.TransformDirection(aim);
            }
            else if (gripType == GripType.TOP)
            {
                if (aim.y > 0)
                {
                    aim *= 0.5f;
                }
                if (-aim.y < Mathf.Abs(aim.x))
                {
                    aim *= (aim.y / aim.magnitude) * 2.0f;
                }
            }
            else if (gripType == GripType.LEFT)
            {
                // A wall on the left forces x to at least 0.6 * |y|. Example: aim (0, 5) becomes
                // (3, 5). The stick centre is also pushed so the on-screen control matches.
                if (aim.x < Mathf.Abs(aim.y) * 0.6f)
                {
                    aim.x = Mathf.Abs(aim.y) * 0.6f;
                    SharedInfo.stickControl.PushCenter(new Vector2(-10,0));
                }
            }
            else if (gripType == GripType.RIGHT)
            {
                // Mirror of LEFT: x is forced to at most -0.6 * |y|.
                if (aim.x > -Mathf.Abs(aim.y) * 0.6f)
                {
                    aim.x = -Mathf.Abs(aim.y) * 0.6f;
                    SharedInfo.stickControl.PushCenter(new Vector2(10,0));
                }
            }
        }

        return aim;
    }

    /// <summary>
    /// The 20-unit pause keeps MoveNinja off until StopForcedMovement ends it. Position is then
    /// driven only through ForcePosition.
    /// </summary>
    public void ForcedMovement()
    {
        Debug.Log("ForcedMovement");
        pauseMove.Countdown(20);
        recoverCooldown.Countdown(20);
        GripRelease();
        SharedInfo.sharedSettings.playerAnimation.PlayStruggle();
        SharedInfo.sharedSettings.playerAnimation.trail.emit = true;
    }

    /// <summary>
    /// Both motion and transform are written, so the next MoveNinja does not snap the ninja back.
    /// </summary>
    public void ForcePosition(Vector3 positionIn)
    {
        motion.position = positionIn;
        myTransform.position = positionIn;
    }

    public void StopForcedMovement()
    {
        Debug.Log("StopForcedMovement");
        // Motion is resynced from the transform before movement resumes, in case the transform was
        // moved directly during the forced phase.
        motion.position = myTransform.position;
        pauseMove.End();
    }

    public void BoostUpSuper()
    {
        recoverCooldown.Reset();
        // Straight up at three times terminal velocity, for half a boost, with terminal speed
        // raised to 3x.
        Boost(new Vector2(0, terminalVelocity * 3), boostDuration / 2, 3);
    }

    public void BoostUp()
    {
        recoverCooldown.Reset();
        // A small hop: half terminal velocity upward for a twentieth of a boost.
        Boost(new Vector2(0, terminalVelocity / 2), boostDuration / 20, 1);
    }

    public void BoostUpLeft()
    {
        // Passes a zero duration, so the boost ends on the first free-flight MoveNinja and only
        // the launch velocity remains.
        Boost(new Vector2(-terminalVelocity / 2, terminalVelocity * 2), 0, 2);
    }

    /// <summary>
    /// Reveals the ninja at a portal exit and launches it along output. The very short ouch
    /// cooldown briefly shields it from knockback right at the exit.
    /// </summary>
    public void BoostFromPortal(Vector3 position, Vector2 output)
    {
        hidePlayer = false;
        RenderEnabled(true);
        isFreefall = false;
        motion.position = position;
        myTransform.position = position;
        Boost(output);
        ouchCooldown.Countdown(0.05f);
    }

    private void Boost(Vector2 output)
    {
        // The default launch raises terminal speed to 3x for a full boostDuration.
        Boost(output, boostDuration, 3.0f);
    }

    private void Boost(Vector2 output, float newBoostTime, float newBoostScale)
    {
        // Launches shorter than 1 are discarded and the stick is reset, so a tiny drag does not
        // launch the ninja.
        if (output.magnitude < 1)
        {
            SharedInfo.stickControl.Reset();
            return;
        }

        if (SharedInfo.sharedSettings.playerAudio != null)
        {
            if (killCam.isRunning)
            {
                SharedInfo.sharedSettings.playerAudio.LaunchAttack();
            }
            else if (isGrip)
            {
                SharedInfo.sharedSettings.playerAudio.Launch();
            }
        }

        recoverCooldown.Countdown(0.2f);
        // Releasing first matters: GripRelease resets the stick and rotation, and the velocity
        // below must not be overwritten by grip following in MoveNinja.
        GripRelease();

        gripCooldown.Countdown(gripCooldownDuration);
        motion.velocity = new Vector3(output.x, output.y, 0);
        // Example: terminalVelocity 11 at scale 3 gives 33. Once the boost ends, MoveNinja lowers
        // it by 1 per second of dt back toward 11.
        motion.terminalVelocity = terminalVelocity * newBoostScale;
        isBoost = true;
        boostTime.Countdown(newBoostTime);
        if (SharedInfo.sharedSettings.playerAnimation != null && (!deathCam.isRunning))
        {
            SharedInfo.sharedSettings.playerAnimation.PlayBoost(killCam.isRunning, motion.velocity);
        }
        attackSlash.Scan(output);
        SharedInfo.tintManager.Respawn();
        if (killCam.isRunning)
        {
            SharedInfo.tintManager.Focus();
        }

        // The shadow effect is pointed along the new velocity.
        Effect tmpEffect = SharedInfo.effectsMarket.SpawnAtPosition(myTransform.position, Effect.EffectType.SHADOW);
        if (tmpEffect != null)
        {
            tmpEffect.SetEffectRotation(motion.velocity);
            tmpEffect.SetForceRotation(motion.velocity);
        }
    }

    public void PullBackLock()
    {
        SharedInfo.sharedSettings.playerAudio.PullBackLock();
    }

    public void ChargeReady()
    {
        SharedInfo.sharedSettings.playerAudio.ChargeReady();
    }

    public void StartDrag()
    {
        SharedInfo.sharedSettings.playerAudio.StartDrag();
    }

    //keeps the ninja on the wall
    public void RecoverBlock()
    {
        recoverCooldown.Countdown(20);
    }

    /// <summary>
    /// Ends any boost, cancels horizontal speed and gives a small upward pop of 6. It does nothing
    /// while hidden.
    /// </summary>
    public void AirBrake()
    {
        if (hidePlayer)
        {
            return;
        }
        if (isGrip)
        {
            GripRelease();
        }
        EndBoost();
        motion.velocity.x = 0;
        motion.velocity.y = 6;
        SharedInfo.sharedSettings.playerAnimation.PlayApex();
        recoverCooldown.Countdown(20);
    }

    /// <summary>
    /// Moves position directly by magnet * deltaTime each call, bypassing velocity. The tuck and
    /// stomp poses are skipped during pauseMove, but the displacement is still applied.
    /// </summary>
    public void MagnetForce(Vector3 magnet, float strength)
    {
        if (hidePlayer)
        {
            return;
        }

        if (!pauseMove.isRunning)
        {
            if (strength < 0 && magnet.magnitude > 1)
            {
                SharedInfo.sharedSettings.playerAnimation.PlayTuck(magnet.y);
            }
            if (strength > 0)
            {
                SharedInfo.sharedSettings.playerAnimation.Stomp();
            }
        }
        motion.position += magnet * Time.deltaTime;
    }

    //this will make it so no cool down slam attack can happen
    private void StopAttacks()
    {
        // -1 marks a slot idle, and CheckDelayedAttack ignores it.
        for (int i = 0; i < attackDelays.Length; i++)
        {
            attackDelays[i] = -1;
        }
    }

    /// <summary>
    /// Returns to normal flight: terminal speed restored, the boost, grip, attack and kill-cam
    /// timers ended, and pending delayed attacks dropped. Hide, AirBrake, a new grip and boost
    /// expiry all go through here.
    /// </summary>
    private void EndBoost()
    {
        isBoost = false;
        motion.terminalVelocity = terminalVelocity;
        boostTime.End();
        gripCooldown.End();
        attackCooldown.End();
        SharedInfo.tintManager.Reset();

        killCam.End();

        StopAttacks();
    }

    /// <summary>
    /// Toggles all player renderers and the eyes. The trail is always switched off, and MoveNinja
    /// turns it back on only while boosting or dying.
    /// </summary>
    public void RenderEnabled(bool setEnabled)
    {
        for (int i = 0; i < SharedInfo.sharedSettings.playerAnimation.playerRenderer.Length; i++)
        {
            SharedInfo.sharedSettings.playerAnimation.playerRenderer[i].enabled = setEnabled;
        }
        if (setEnabled)
        {
            SharedInfo.sharedSettings.playerAnimation.ShowEyes();
        }
        else
        {
            SharedInfo.sharedSettings.playerAnimation.HideEyes();
        }
        SharedInfo.sharedSettings.playerAnimation.trail.emit = false;
    }

    /// <summary>
    /// Reveals the ninja at a position with zero velocity and also clears waitForCamera, so a
    /// pending respawn wait ends here too.
    /// </summary>
    public void Show(Vector3 show)
    {
        hidePlayer = false;
        waitForCamera = false;
        RenderEnabled(true);
        motion.position = show;
        myTransform.position = motion.position;
        SharedInfo.mainPlayer = motion.position;
        motion.velocity = Vector3.zero;
        SharedInfo.sharedSettings.playerAnimation.CentralUpdate(0);
    }

    /// <summary>
    /// Parks the ninja with no motion and sets hidePlayer. That makes CentralUpdate, GripRelease,
    /// AirBrake, MagnetForce and both trigger handlers return early.
    /// </summary>
    public void Hide(Vector3 hideY)
    {
        EndBoost();
        isFreefall = false;
        myTransform.position = hideY + new Vector3(0, 0, 0);
        motion.position = myTransform.position;
        SharedInfo.mainPlayer = motion.position;
        motion.velocity = Vector3.zero;
        motion.acceleration = Vector3.zero;
        hidePlayer = true;
        
        RenderEnabled(false);
    }

    /// <summary>
    /// Launches from a grip once the stick has a ripe input. Locked grips never launch. If the bow
    /// is not ready, the input is thrown away and the bow is reset to the grip.
    /// </summary>
    private void CheckControl()
    {
        if (isGrip)
        {
            if ((!gripped.isLocked) && SharedInfo.stickControl.isRipe)
            {
                if (bow.LaunchReady())
                {
                    // Stick output is scaled to twice terminal velocity before the surface limits
                    // are applied.
                    aimVector = AimRestrictions(SharedInfo.stickControl.Harvest() * terminalVelocity * 2.0f);
                }
                else
                {
                    SharedInfo.stickControl.Reset();
                    attackSlash.CancelAttack();
                    SharedInfo.tintManager.Respawn();
                    bow.SetGrip(gripType, motion.position);
                    return;   
                }

                // When the slash has targets, all of them are hit, the ninja jumps 15% of the aim
                // ahead (aim (20, 0) moves 3 units), and a 0.1 kill cam starts with slow time and
                // a double-length, 6x boost. Ending gripCooldown lets it grip again immediately.
                if (attackSlash.AttackCount() > 0)
                {
                    attackSlash.AttackAll();
                    motion.position += (Vector3)aimVector * 0.15f;
                    killCam.Countdown(0.1f);
                    SharedInfo.centralUpdate.SetTimeScale(killCamSlowMo, name + " killCamSloMo");
                    SharedInfo.cameraScrolling.ShakeCamera(0.3f, 1.0f);

                    Boost(aimVector, boostDuration * 2, 6);
                    gripCooldown.End();
                }
                else
                {
                    killCam.End();
                    SharedInfo.centralUpdate.SetTimeScale(1, name + " killCam.End();");
                    Boost(aimVector);
                }

                // The wall-jump effect faces away from BOTTOM, LEFT and RIGHT surfaces. TOP gets
                // only the force rotation.
                Effect tmpEffect = SharedInfo.effectsMarket.SpawnAtPosition(myTransform.position, Effect.EffectType.WALLJUMP);
                if (tmpEffect != null)
                {
                    if (gripType == GripType.BOTTOM)
                    {
                        tmpEffect.SetEffectRotation(Vector3.up);
                    }
                    else if (gripType == GripType.LEFT)
                    {
                        tmpEffect.SetEffectRotation(Vector3.right);
                    }
                    else if (gripType == GripType.RIGHT)
                    {
                        tmpEffect.SetEffectRotation(Vector3.left);
                    }
                    tmpEffect.SetForceRotation(motion.velocity.normalized);
                }

                attackSlash.CancelAttack();
            }
        }
    }

    /// <summary>
    /// While dragging on an unlocked grip, shows the aim preview with slow time and targeting. It
    /// also runs the kill-cam timer and undoes the slow motion and close camera once neither
    /// dragging nor kill cam is active.
    /// </summary>
    private void DragMode()
    {
        // We are in solo mode if we are locked
        if (isGrip && gripped.isLocked)
        {
            return;
        }

        if (isGrip)
        {
            attackSlash.CancelAttack();
            if (SharedInfo.stickControl.isDragging)
            {
                aimVector = AimRestrictions(SharedInfo.stickControl.analogOutput * terminalVelocity * 2.0f);
                SharedInfo.tintManager.Death();
                attackSlash.Scan(aimVector);
                SharedInfo.centralUpdate.SetTimeScale(focusSlowMo, name + " focusSloMo");
                if (SharedInfo.sharedSettings.playerAnimation != null)
                {
                    SharedInfo.sharedSettings.playerAnimation.PlayAim(aimVector, gripType, SharedInfo.stickControl.chargeAttack);
                }
            }
        }
        // The timer is advanced by Time.deltaTime here because DragMode receives no dt.
        if (killCam.isRunning && !killCam.RunEnd(Time.deltaTime))
        {
            SharedInfo.cameraScrolling.AdjustDistance(7);
            SharedInfo.tintManager.Focus();
            SharedInfo.centralUpdate.SetTimeScale(killCamSlowMo, name + " killCamSloMo");
        }
        else if ((!SharedInfo.stickControl.isDragging) && (!killCam.isRunning))
        {
            // Only restores when something still differs, so the time scale, camera and tint are
            // not re-set every idle frame.
            if (SharedInfo.cameraScrolling.GetDistance() != 9
                || SharedInfo.centralUpdate.GetTimeScaled() == killCamSlowMo
                || SharedInfo.centralUpdate.GetTimeScaled() == focusSlowMo)
            {
                SharedInfo.cameraScrolling.AdjustDistance(9);
                SharedInfo.centralUpdate.SetTimeScale(1, name + " !killCam.isRunning");
                SharedInfo.tintManager.Reset();
            }
        }
    }

    /// <summary>
    /// Lets a falling ninja recover with a stick gesture when it is not paused, not boosting, and
    /// either airborne or on a TOP grip, once recoverCooldown has run out.
    /// </summary>
    private void FallRecover()
    {
        if (!pauseMove.isRunning)
        {
            if (!isGrip || gripped.gripType == GripType.TOP)
            {
                if (!isBoost && recoverCooldown.RunEnd(Time.deltaTime))
                {
                    if (SharedInfo.stickControl.CheckRecover())
                    {
                        // Example: terminalVelocity 11 launches at x = ±33 with y = 3, the sign
                        // taken from the stick.
                        Boost(new Vector2(SharedInfo.stickControl.RecoverSign() * terminalVelocity * 3.0f, 3));
                        isFreefall = false;
                        SharedInfo.sharedSettings.playerAnimation.PlayRecover();
                        SharedInfo.sharedSettings.playerAudio.Recover();
                        pauseMove.Countdown(0.2f);
                        gripCooldown.Countdown(0.3f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Advances the ninja one step. While gripping, it follows moving or sliding grips; while free,
    /// it handles boost expiry, eases terminal speed back and integrates motion. Either way it then
    /// publishes the position.
    /// </summary>
    private void MoveNinja(float dt)
    {
        if (SharedInfo.sharedSettings.playerAnimation.trail != null)
        {
            SharedInfo.sharedSettings.playerAnimation.trail.emit = isBoost || deathCam.isRunning;
        }
        if (isGrip)
        {
            if (gripped.isLocked)
            {
                attackSlash.CancelAttack();
            }
            if (gripped.isDynamic || gripped.slide != 0)
            {
                bool tSlide = gripped.SlideCheck(dt);
                // Releases when the grip reports a slide-off or has carried its hold more than 5
                // units from the ninja.
                if (tSlide || Vector3.Distance(motion.position, gripped.gripHold.position) > 5)
                {
                    GripRelease();
                }
                else
                {
                    // The hold has moved below the ninja, so the camera is told to look down
                    // before the ninja snaps to it.
                    if (motion.position.y - 1.0f * dt > gripped.gripHold.position.y)
                    {
                        SharedInfo.cameraScrolling.LookDown();
                    }
                    motion.position = gripped.gripHold.position + gripHoldOffset;
                    myTransform.rotation = gripped.gripHold.rotation;
                    if (bow != null)
                    {
                        bow.SetGrip(gripType, motion.position);
                    }
                }
            }
            else if (gripHoldOffset.magnitude != 0)
            {
                motion.position = gripped.gripHold.position + gripHoldOffset;
            }

            if (SharedInfo.sharedSettings.playerAnimation != null && isGrip)
            {
                if (stomp.attackType == AttackPack.AttackType.PROJECTILE)
                {
                    SharedInfo.sharedSettings.playerAnimation.PlayAim(new Vector2(0, 0), gripType, SharedInfo.stickControl.chargeAttack);
                }
            }
        }
        else
        {
            if (isBoost)
            {
                if (boostTime.RunEnd(Time.deltaTime))
                {
                    EndBoost();
                }
                else
                {
                    // During a boost the flight is straight, with no gravity or decay.
                    // CentralUpdate restores both each frame before calling MoveNinja.
                    shouldDecay = false;
                    useGravity = Vector3.zero;
                }
            }
            else
            {
                if (motion.velocity.y < 0 && SharedInfo.sharedSettings.playerAnimation != null)
                {
                    SharedInfo.sharedSettings.playerAnimation.PlayApex();
                }
                // Lowers the raised terminal speed by 1 per second rather than dropping it at
                // once.
                if (motion.terminalVelocity > terminalVelocity)
                {
                    motion.terminalVelocity -= dt;
                }
                else
                {
                    motion.terminalVelocity = terminalVelocity;
                }
            }
            motion.acceleration = useGravity;
            motion.MovePoint(dt, shouldDecay);


            if (guardScreenWidth)
            {
                // The clamp runs after integration, so launches toward the sides stop at the
                // edges.
                motion.position.x = Mathf.Max(1.2f, motion.position.x);
                motion.position.x = Mathf.Min(8.8f, motion.position.x);
            }
        }

        myTransform.position = motion.position;

        SharedInfo.mainPlayer = motion.position;

        // Keeps the camera's home distance on the grip depth while gripping.
        if (isGrip && updateCameraDistanceHome)
        {
            SharedInfo.cameraScrolling.SetDistanceHome(motion.position.z);
        }
    }


	/// <summary>
	/// Per-frame order: the game-on gate, one-time start, the post-respawn camera wait, the hidden
	/// skip, input (skipped while dying), movement or pause tick, delayed attacks, death drift,
	/// cooldowns, fall recovery and the camera look direction.
	/// </summary>
	public override void CentralUpdate(float dt)
    {
        // Freeze state if game is over
        if (!SharedInfo.levelSettings.gameOn)
        {
            return;
        }

        if (!startGame)
        {
            StartGame();
        }

        if (waitForCamera)
        {
            // When the camera finishes, the ninja appears at SharedInfo.mainPlayer, which Hide set
            // to the spawn position.
            if (!SharedInfo.cameraScrolling.WaitForCamera())
            {
                Show(SharedInfo.mainPlayer);
                SharedInfo.effectsMarket.SpawnAtPosition(myTransform.position, Effect.EffectType.DEATH);
                SharedInfo.tintManager.Respawn();
                spawnPoint.Respawn();
            }
            return;
        }

        if (hidePlayer)
        {
            return;
        }

        //moves the player
        if (!deathCam.isRunning)
        {
            CheckControl();
            DragMode();
        }
        // Reset every frame because MoveNinja zeroes gravity during a boost.
        useGravity = gravity;
        shouldDecay = false;

		if (pauseMove.isRunning) {
            // Plays the stomp pose on the frame the pause runs out.
            if(pauseMove.RunEnd(dt))
            {
                SharedInfo.sharedSettings.playerAnimation.Stomp();
            }
		} else {
            MoveNinja(dt);
		}

        //decaying attacks
        CheckDelayedAttack(dt);

        //Death update
        if (deathCam.isRunning)
        {
            // The dying ninja moves toward the camera at 20 per second, rises 10 per second and
            // eases x toward 5 at rate 3 (from x = 8 that starts at -9 per second) under half time
            // scale.
            motion.velocity = Vector3.zero;
            motion.position.z -= dt * 20;
            motion.position.x -= (motion.position.x - 5) * 3 * dt;
            motion.position.y += 10 * dt;
            SharedInfo.centralUpdate.SetTimeScale(0.5f, name + " deathCam");

            if (deathCam.RunEnd(dt))
            {
                Death();
            }
        }

        //cooldowns
        gripCooldown.RunEnd(dt);
        ouchCooldown.RunEnd(dt);
           
        //Fall Recovery
       FallRecover();

       //camera control
        if ((isGrip && SharedInfo.stickControl.isDragging && aimVector.y < 0) || (motion.velocity.y < 0) || (deathCam.isRunning))
        {
            SharedInfo.cameraScrolling.LookDown();
        }
        else
        {
            SharedInfo.cameraScrolling.LookUp();
        }
	}

    /// <summary>
    /// Detaches from any surface and starts short recovery and grip cooldowns, so a release is
    /// briefly followed by no re-grip. Every Boost goes through here, so each launch releases the
    /// grip.
    /// </summary>
    public void GripRelease()
    {
        if (hidePlayer)
        {
            return;
        }

        if (gripped != null)
        {
            gripped.ReleaseGrip();
            gripped = null;
        }

        isGrip = false;
        recoverCooldown.Countdown(0.2f);
        gripCooldown.Countdown(gripCooldownDuration);
        attackSlash.CancelAttack();
        SharedInfo.stickControl.Reset();
        if (bow != null)
        {
            bow.GripRelease();
        }
        myTransform.rotation = Quaternion.identity;
    }

    public void CheckGripAnimation()
    {
        if (isGrip)
        {
            if (SharedInfo.sharedSettings.playerAnimation != null)
            {
                SharedInfo.sharedSettings.playerAnimation.PlayGrip(gripped.gripType);
            }
        }
        else
        {
            if (SharedInfo.sharedSettings.playerAnimation != null)
            {
                SharedInfo.sharedSettings.playerAnimation.PlayApex();
            }
        }
    }

    /// <summary>
    /// Contact dispatch by tag. It is ignored while dying, hidden or paused.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (deathCam.isRunning || hitPoints <= 0 || other == null || hidePlayer || pauseMove.isRunning)
        {
            return;
        }

        if (other.CompareTag("Grip") && !gripCooldown.isRunning)
        {
            Gripable tmp = SharedInfo.gripBroker.matchGripable(other, motion.position);
            if (tmp == null)
            {
                Debug.Log ("Gripable Broker error -- tmp = NULL");
                return;
            }
            tmp.SetPosition();
            //if we have no current gripable or the tmp isDynamic and our gripable is not or the tmp is the only way to get out
            if ((gripped == null) || (tmp.isDynamic && (!gripped.isDynamic)
                && (gripped.gripType != GripType.BOTTOM)
                && (!gripped.isLocked)) || (tmp.gripType == GripType.BOTTOM && gripped.gripType != GripType.BOTTOM))
            {
                // During the ouch cooldown only BOTTOM surfaces can catch the ninja.
                if (!ouchCooldown.isRunning || tmp.gripType == GripType.BOTTOM)
                {
                    //grip the tmp grip.
                    if (tmp.GripApproval(motion.position))
                    {
                        if (gripped != null)
                        {
                            GripRelease();
                        }
                        // The boost is ended before the snap, so no boost velocity or raised
                        // terminal speed carries into the grip.
                        EndBoost();
                        gripped = tmp;
                        tmp.isGrip = true;
                        SharedInfo.stickControl.Reset();
                        isGrip = true;
                        aimVector = Vector3.zero;
                        motion.velocity = Vector3.zero;
                        motion.acceleration = Vector3.zero;
                        // Snaps exactly onto the hold. MoveNinja adds gripHoldOffset on later
                        // frames.
                        motion.position = gripped.gripHold.position;
                        myTransform.position = motion.position;
                        SharedInfo.mainPlayer = motion.position;
                        myTransform.rotation = gripped.gripHold.rotation;
                        gripType = gripped.gripType;
                        if (SharedInfo.sharedSettings.playerAnimation != null)
                        {
                            SharedInfo.sharedSettings.playerAnimation.PlayGrip(gripped.gripType);
                        }
                        if (bow != null && !gripped.isLocked)
                        {
                            bow.SetGrip(gripped.gripType, SharedInfo.mainPlayer);
                        }
                        attackCooldown.End();
                        gripCooldown.End();
                        isFreefall = false;
                        stomp.attackType = AttackPack.AttackType.OBSTACLE;
                        if (SharedInfo.sharedSettings.playerAudio != null)
                        {
                            SharedInfo.sharedSettings.playerAudio.Land();
                        }
                        lastGrip.position = SharedInfo.mainPlayer;
                        return;
                    }
                }
            }
            // A double-sided surface that was not gripped bounces the ninja off with a small knock
            // toward it, unless a locked grip is held or the grip cooldown runs.
            if (tmp.doubleSided)
            {
                if ((gripped == null || !gripped.isLocked) && !gripCooldown.isRunning)
                {
                    Ouch(0.3f, -0.3f, tmp.myPosition);
                    return;
                }
            }
            if (deathCam.isRunning)
            {
                Death();
            }
        }
        else if (other.CompareTag("Grip") && !gripCooldown.isRunning)
        {
            Gripable tmp = SharedInfo.gripBroker.matchGripable(other, motion.position);
            if (tmp != null)
            {
                Ouch(0.3f, -0.3f, tmp.myPosition);
            }
        }
        else if (other.CompareTag("Enemy"))
        {
            // Enemy contacts are matched by the attack broker. UNBROKEN attackers are ignored
            // during the kill cam.
            PassiveAggressor tmp = SharedInfo.attackBroker.matchAggressor(other, motion.position);
            if (tmp == null || (tmp.attackPack.attackType == AttackPack.AttackType.UNBROKEN && killCam.isRunning))
            {
                return;
            }
            // AREA attackers push an airborne ninja upward. SLOW attackers hurt only a ninja
            // gripping a non-bottom surface; otherwise they cancel horizontal and upward speed.
            if (tmp != null && tmp.attackPack.attackType == AttackPack.AttackType.AREA)
            {
                if (!isGrip)
                {
                    BoostUp();
                }
            }
            else if (tmp != null && tmp.attackPack.attackType == AttackPack.AttackType.SLOW)
            {
                if (ouchCooldown.isRunning)
                {
                    return;
                }
                if (isGrip && gripType != GripType.BOTTOM)
                {
                    EnemyAttack(tmp);
                }
                else
                {
                    motion.velocity.x = 0;
                    if (motion.velocity.y > 0)
                    {
                        motion.velocity.y = 0;
                    }
                }
            }
            else if (tmp != null)
            {
                EnemyAttack(tmp);
            }
        }
        //Stomp is the only thing that will work regardless of Freefall (a hurt state)
        else if (other.CompareTag("Attackable"))
        {
            // Stompable contacts are matched here. Stomps work regardless of grip side, but
            // freefall changes their outcome below.
            Attackable tmp = SharedInfo.attackBroker.matchAttackable(other, motion.position);
            if (tmp == null)
            {
                Debug.Log ("tmp = NULL");
                return;
            }
            tmp.SetPosition();
            if (tmp != null && tmp.type == AttackPack.AttackType.STOMP && !tmp.blockAttack)
            {
                // Rebound direction: the target's reAction point in world space minus the target
                // position.
                stomp.attackDir = (tmp.GetTransform().TransformPoint(tmp.reAction) - tmp.myPosition);
                if ((!isGrip) || (!gripped.isDynamic))
                {
                    // Ignores the hit when already moving mostly (dot > 0.8) along the rebound,
                    // i.e. leaving the target, unless riding a dynamic grip.
                    if (stomp.attackDir.magnitude != 0
                        && (Vector3.Dot(stomp.attackDir.normalized, motion.velocity.normalized) > 0.8f))
                    {
                        return;
                    }
                }
                // The horizontal offset is not normalised, so the threshold grows with distance.
                // Example: moving straight away from a target 1 unit off gives -1 and is ignored.
                if (Vector3.Dot(motion.velocity.normalized, new Vector3(tmp.myPosition.x - motion.position.x, 0, 0)) < -0.5f)
                {
                    return;
                }

                if (stomp.attackDir.magnitude > 0 && !isFreefall)
                {
                    if (stomp.attackDir.magnitude > 1)
                    {
                        SharedInfo.effectsMarket.SpawnAtPosition(tmp.myPosition + new Vector3((5 - tmp.myPosition.x) * 0.1f, 0, 0), Effect.EffectType.HIT);
                        SharedInfo.sharedSettings.playerAudio.StompBoost(stomp.attackDir.y);
                        SharedInfo.cameraScrolling.ShakeCamera(0.3f, 1.0f);
                        SharedInfo.sharedSettings.playerAnimation.StompBoost(stomp.attackDir);
                    }
                    else
                    {
                        SharedInfo.sharedSettings.playerAudio.LaunchAttack();
                        SharedInfo.sharedSettings.playerAudio.Land();
                    }
                    // The ninja is placed 30% of the way from the target toward x = 5. Target x =
                    // 8 gives 7.1.
                    motion.position = tmp.myPosition + new Vector3((5 - tmp.myPosition.x) * 0.3f, 0, 0);
                    Boost(stomp.attackDir * terminalVelocity * 2.3f, boostDuration, 2.3f);

                    ouchCooldown.Countdown(0.15f);

                }
                else if (stomp.attackDir.magnitude == 0)
                {
                    // A target with no rebound throws the ninja horizontally away from the middle.
                    // At x = 3 with terminalVelocity 11 the velocity is (-44, 0).
                    Boost((new Vector2(motion.position.x - 5, 0)) * terminalVelocity * 2.0f, boostDuration, 2);

                    SharedInfo.sharedSettings.playerAnimation.Stomp();
                    ouchCooldown.Countdown(0.01f);
                    gripCooldown.End();
                    SharedInfo.cameraScrolling.ShakeCamera(0.3f, 1.0f);
                }
                else if (!isFreefall)
                {
                    SharedInfo.sharedSettings.playerAnimation.Stomp();
                }
                // The stomp pack points back into the target with 2 damage.
                stomp.attackType = AttackPack.AttackType.STOMP;
                stomp.attackDir *= -1;
                stomp.damage = 2;
                // In freefall the stomp does no damage and bounces the ninja toward the middle by
                // (5 - x) / 10.
                if (isFreefall)
                {
                    stomp.damage = 0;
                    Ouch( (5 - motion.position.x) / 10, -0.3f, tmp.myPosition);
                }
                tmp.Attack(stomp);
                bow.GripRelease();
            }
            else if (tmp != null && tmp.type == AttackPack.AttackType.PROJECTILE && !killCam.isRunning)
            {
                // Deflects a projectile toward the middle and upward with zero damage. This does
                // not happen during the kill cam.
                stomp.attackerPosition = SharedInfo.mainPlayer;
                stomp.attackType = AttackPack.AttackType.OBSTACLE;
                stomp.attackDir = new Vector3(5 - motion.position.x, 2, 0);
                stomp.damage = 0;
                tmp.Attack(stomp);
            }
            else if (tmp == null)
            {
                Debug.Log("tmp = NULL");
                return;
            }
        }
    }

    /// <summary>
    /// Re-runs contact handling for triggers already touched. The counter advances on every call
    /// across all colliders, so with framesPerSlow 3 only every third call goes through.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        // Trigger Stay is only handled once every framesPerSlow frames.
        stayCount++;
        if (stayCount % SharedInfo.centralUpdate.framesPerSlow == 0)
        {
            stayCount = 0;
        }
        else
        {
            return;
        }

        if (deathCam.isRunning || hitPoints <= 0 || other == null || hidePlayer)
        {
            return;
        }

        //Except for enemies, you cannot hit anything twice while boosting
        if(other.CompareTag("Enemy"))
        {
            // Enemies are re-handled first, before the grip checks below can return early.
            OnTriggerEnter(other);
        }
        //Except for dynamic gripping must clear a trigger before getting it again
        if (isGrip)
        {
            // While gripping a dynamic or BOTTOM surface, no grip or stomp is retried.
            if (gripped.isDynamic || gripType == GripType.BOTTOM)
            {
                return;
            }
        }

        if (other.CompareTag("Grip") && !gripCooldown.isRunning)
        {
            if (!isGrip || !gripped.isDynamic)
            {
                Gripable tmp = SharedInfo.gripBroker.matchGripable(other, motion.position);
              
                if (tmp != null)
                {
                    // A grip is retried only while airborne, or when it is dynamic and the current
                    // grip is not.
                    if ((!isGrip) || (tmp.isDynamic && !gripped.isDynamic))
                    {
                        OnTriggerEnter(other);
                    }
                }
            }
        }
        else if (other.CompareTag("Attackable"))
        {
            Attackable tmp = SharedInfo.attackBroker.matchAttackable(other, motion.position);
                
            if (tmp != null)
            {
                if (tmp.type == AttackPack.AttackType.STOMP)
                {
                    OnTriggerEnter(other);
                }
            }
        }
    }

    /// <summary>
    /// Damage is skipped when the attacker blocks damage. Knockback applies only when the ouch
    /// cooldown is not already running, after which the cooldown is reset.
    /// </summary>
    private void EnemyAttack(PassiveAggressor attacker)
    {
        //For now take damage and get knocked out, instant bounce out.
        Vector3 attackDir = attacker.AdjustedAttackDirection();
        if (!attacker.blockDamage)
        {
            currentHitPoints -= attacker.attackPack.damage;
        }
        if (!ouchCooldown.isRunning)
        {
            Ouch(attackDir.x, attackDir.y, attacker.myTransform.position);
        }
        ouchCooldown.Reset();
        // At zero health, a directional hit starts the 0.5 death cam, which calls Death when it
        // ends; a hit with no direction calls Death at once.
        if (currentHitPoints <= 0)
        {
            if (attackDir.magnitude > 0)
            {
                SharedInfo.sharedSettings.playerAnimation.PlayDead();
                deathCam.Countdown(0.5f);
                attackDir.y = 5;
                attackDir.x = 5 - motion.position.x;
            }
            else
            {
                Death();
            }
        }
        else
        {
            attackDir.y = -Mathf.Abs(attackDir.y);
        }
    }

    /// <summary>
    /// The ninja is knocked downward and marked dead. CentralUpdate plays the drift and calls Death
    /// after 0.5.
    /// </summary>
    public void DeathCam()
    {
        Ouch(0, -1, Vector3.zero);
        SharedInfo.sharedSettings.playerAnimation.PlayDead();
        deathCam.Countdown(0.5f);
    }

    /// <summary>
    /// Same start as DeathCam, but Death runs at once, and Death ends the death cam it just
    /// started.
    /// </summary>
    public void QuickDeath()
    {
        Ouch(0, -1, Vector3.zero);
        SharedInfo.sharedSettings.playerAnimation.PlayDead();
        deathCam.Countdown(0.5f);
        Death();
    }

    /// <summary>
    /// Clears effects and input, then Respawn hides the ninja at the spawn point and waits for the
    /// camera. The camera death pause is skipped in minigame levels.
    /// </summary>
    private void Death()
    {
        killCam.End();
        SharedInfo.effectsMarket.SpawnAtPosition(myTransform.position, Effect.EffectType.DEATH);
        if (StatisticTracker.levelType != StatisticTracker.LevelType.MINIGAME)
        {
            SharedInfo.cameraScrolling.DeathPause();
        }
        SharedInfo.tintManager.Death();
        SharedInfo.stickControl.Reset();
        attackSlash.CancelAttack();
        Respawn();
        SharedInfo.sharedSettings.playerAudio.Death();
        deathCam.End();
    }

    public void QuickOuch()
    {
        ouchCooldown.Reset();
    }

    /**
    * This is a hurt state -- You bounce off of the object position. The gravity and boost is far greater.
    **/
    private void Ouch(float scale_x, float scale_y, Vector3 attacker)
    {
        if (isGrip && gripped.knockDownLock)
        {
            return;
        }
        SharedInfo.cameraScrolling.ShakeCamera(0.25f, 1.0f);
        GripRelease();
        isFreefall = true;
        

        Vector2 attackDir = new Vector2(scale_x, scale_y);
        // Zero components are replaced: x becomes half the distance to x = 5, and y becomes -5.
        // Example: (0, -1) at x = 9 becomes (-2, -1), then (-44, -22) with terminalVelocity 11.
        if (attackDir.x == 0)
        {
            attackDir.x = (5 - motion.position.x) / 2;
        }
        if (attackDir.y == 0)
        {
            attackDir.y = -5f;
        }
        Boost(attackDir * terminalVelocity * 2.0f, boostDuration * 0.5f, 2);
        attackCooldown.End();
        recoverCooldown.Countdown(0.5f);
        if (SharedInfo.sharedSettings.playerAnimation != null && (!deathCam.isRunning))
        {
            SharedInfo.sharedSettings.playerAnimation.PlayHurt(motion.velocity);
        }
        // The hit effect is offset half a unit toward the attacker's side, and upward only when
        // the attacker is above.
        Vector3 tmpOS = Vector3.zero;
        if (attacker.x > myTransform.position.x)
            tmpOS.x = 0.5f;
        else
            tmpOS.x = -0.5f;
        if (attacker.y > myTransform.position.y)
            tmpOS.y = 0.5f;
        SharedInfo.effectsMarket.SpawnAtPosition(myTransform.position + tmpOS, Effect.EffectType.HIT);

        SharedInfo.sharedSettings.playerAudio.Ouch();
    }

    public void MyAttack(AttackPack package)
    {
        // Queues the delay minus 0.2 into the next ring slot. Example: 0.5 becomes 0.3. A delay of
        // 0.2 or less fires on the next CheckDelayedAttack.
        attackDelays[attackDelayIdx] = package.attackDelay - 0.2f;
        attackDelayIdx = (attackDelayIdx + 1) % 10;
    }

    public void Pause(bool shouldPause)
    {
        if (shouldPause)
        {
            SharedInfo.sharedSettings.playerAnimation.Pause();
            // A 30-unit countdown holds movement while paused. Unpausing ends it.
            pauseMove.Countdown(30);
        }
        else
        {
            SharedInfo.sharedSettings.playerAnimation.UnPause();
            pauseMove.End();
        }
    }

    public bool Attacking()
    {
        // True only while airborne and not in freefall.
        return !isGrip && (!isFreefall);
    }

    private void CheckDelayedAttack(float dt)
    {
        // Positive slots count down. A slot in (-1, 0] fires once and becomes -1. It is consumed
        // even while gripping, but the attack pose, cooldown and audio play only in the air.
        for (int i = 0; i < 10; i++)
        {
            if (attackDelays[i] > 0)
            {
                attackDelays[i] -= dt;
            }
            else if (attackDelays[i] > -1)
            {
                attackDelays[i] = -1;
                if (SharedInfo.sharedSettings.playerAnimation != null && (!isGrip))
                {
                    SharedInfo.sharedSettings.playerAnimation.RandomAttack();
                    attackCooldown.Countdown(attackCooldownDuration);
                    gripCooldown.End();

                    if (SharedInfo.sharedSettings.playerAudio != null)
                    {
                        SharedInfo.sharedSettings.playerAudio.Attack();
                    }
                }
            }
        }

        // On the frame the attack cooldown runs out in the air, the boost animation is replayed
        // with the current velocity.
        if (attackCooldown.isRunning && attackCooldown.RunEnd(dt) && !isGrip)
        {
            SharedInfo.sharedSettings.playerAnimation.PlayBoost(true, motion.velocity);
        }
    }   
}
