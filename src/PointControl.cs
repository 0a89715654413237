/*
 * Turns touch drags into an aim vector for the main player's jump, measured from the player's
 * position on screen. CentralUpdate reads every active touch each frame and feeds the tracked
 * finger's positions to setNewDrag, which moves the aim point and restarts the drag and charge
 * timers. When the finger lifts, the control marks its result ripe and sleeps; Harvest then
 * returns the aim as a unit vector, and Reset wakes the control for the next drag. On Start the
 * instance registers itself as the shared stick control, and it resets itself on the pause
 * message.
 */
using System;
using UnityEngine;

public class PointControl : JumpController
{
    /// <summary>
    /// How far a moving touch may be from the center, as a fraction of screen width; 1.2 accepts
    /// points up to 1.2 screen widths away.
    /// </summary>
    public float radius = 1.2f;

    private int fingerId = -1;

    /// <summary>
    /// Seconds without a new drag step before CentralUpdate resets the control.
    /// </summary>
    private float dragTimeOut = 1f;

    /// <summary>
    /// Seconds of aiming before the charged attack becomes ready.
    /// </summary>
    private float chargeTimeThreshold = 0.1f;

    public PointControl.JumpControlState state;

    /// <summary>
    /// Least distance, in screen pixels, that aimDrag keeps from analogCenter while aiming.
    /// </summary>
    public float pullBackThreshold;

    public Vector2 oldDrag;

    public Vector2 aimDrag;

    public PointControl.JumpControlAxis axis;

    public float axisOrigin;

    /// <summary>
    /// The player's screen position, set again on each valid touch start; the aim is measured from
    /// here.
    /// </summary>
    public Vector2 analogCenter;

    private Vector2 _slingShotOutput;

    public override Vector2 analogOutput
    {
        get
        {
            return this._analogOutput;
        }
    }

    private Vector2 _analogOutput;

    private Vector2 lastInput;

    private bool isAsleep;

    private int touchCount;

    private Timer dragTime;

    private Timer chargeTime;

    private Dragable blockControl;

    public enum JumpControlAxis
    {
        XY_AXIS,
        X_AXIS,
        Y_AXIS
    }

    public enum JumpControlState
    {
        PULL_BACK,
        AIM_CLOSE
    }

    private void Start()
    {
        SharedInfo.stickControl = this;
        Messenger<bool>.AddListener("pause", this.Pause);
    }

    private void OnDisable()
    {
        Messenger<bool>.RemoveListener("pause", this.Pause);
    }

    /// <summary>
    /// Acts on the shared stick control, which need not be this instance. On pause the pending aim
    /// is harvested and discarded; either way the control ends awake with its state cleared.
    /// </summary>
    public void Pause(bool pause)
    {
        if (pause)
        {
            SharedInfo.stickControl.Harvest();
        }
        SharedInfo.stickControl.Reset();
    }

    /// <summary>
    /// Clear runs first, so isRipe goes false and the next drag starts in PULL_BACK. The stored
    /// output is normalized in place, so later reads of analogOutput also give the unit vector,
    /// e.g. (30,40) becomes (0.6,0.8).
    /// </summary>
    public override Vector2 Harvest()
    {
        this.Clear();
        this._analogOutput.Normalize();
        return this._analogOutput;
    }

    /// <summary>
    /// Leaves isAsleep, isDragging and fingerId as they are; Reset also wakes the control.
    /// </summary>
    public void Clear()
    {
        this.chargeTime.End();
        this.chargeAttack = false;
        this.state = PointControl.JumpControlState.PULL_BACK;
        this.dragTime.End();
        this.touchCount = 0;
        this.isRipe = false;
    }

    public override void Reset()
    {
        this.isAsleep = false;
        this.Clear();
    }

    public override void PushCenter(Vector2 push)
    {
        this.analogCenter += push;
    }

    /// <summary>
    /// The first accepted step jumps straight from PULL_BACK to AIM_CLOSE, anchors aimDrag at the
    /// finger and starts the charge timer. Later steps move aimDrag by the finger's movement since
    /// oldDrag along the chosen axis.
    /// </summary>
    private void setNewDrag(Vector2 newDrag)
    {
        // While gripping, a drag that starts within 30% of screen width of the center, or within
        // 20% horizontally for left or right grip, only pull-back locks and does not begin
        // aiming.
        if (!this.isDragging && SharedInfo.mainPlayerController.isGrip &&
            ((newDrag - this.analogCenter).magnitude/ Screen.width < 0.3f ||
             ((SharedInfo.mainPlayerController.gripType == GripType.LEFT ||
               SharedInfo.mainPlayerController.gripType == GripType.RIGHT) &&
              Mathf.Abs(newDrag.x - this.analogCenter.x)/ Screen.width < 0.2f)))
        {
            SharedInfo.mainPlayerController.PullBackLock();
        }
        else
        {
            if (!this.isDragging)
            {
                SharedInfo.mainPlayerController.StartDrag();
            }
            this.isDragging = true;
            if (this.state == PointControl.JumpControlState.PULL_BACK)
            {
                this.state = PointControl.JumpControlState.AIM_CLOSE;
                this.aimDrag = newDrag;
                this.chargeTime.Countdown(this.chargeTimeThreshold);
                this._analogOutput = this.aimDrag - this.analogCenter;
            }
            else if (this.state == PointControl.JumpControlState.AIM_CLOSE)
            {
                if (this.axis == PointControl.JumpControlAxis.X_AXIS)
                {
                    this.aimDrag.x += newDrag.x - this.oldDrag.x;
                }
                else if (this.axis == PointControl.JumpControlAxis.Y_AXIS)
                {
                    this.aimDrag.y += newDrag.y - this.oldDrag.y;
                }
                else
                {
                    this.aimDrag += (newDrag - this.oldDrag);
                }
                this._analogOutput = this.aimDrag - this.analogCenter;
                // The clamp moves only aimDrag, so this call's output may still be shorter than
                // the threshold. E.g. center (0,0), threshold 50: aim (3,4) is pushed to (30,40).
                // A zero output normalizes to zero, which leaves aimDrag on the center.
                if (this.analogOutput.magnitude < this.pullBackThreshold)
                {
                    this.aimDrag = this.analogCenter + this._analogOutput.normalized*this.pullBackThreshold;
                }
            }
            this.oldDrag = newDrag;
            // Each accepted step restarts the timeout.
            this.dragTime.Countdown(this.dragTimeOut);
        }
    }

    public override bool CheckRecover()
    {
        // Screen y grows upward, so a first touch in the top tenth of the screen never counts as a
        // recover.
        if (SharedInfo.interaction.touchDictionary.Count == 0 ||
            SharedInfo.interaction.firstTouch.position.y > Screen.height*0.9f)
        {
            return false;
        }
        return SharedInfo.interaction.firstTouch.phase == TouchPhase.Canceled ||
               SharedInfo.interaction.firstTouch.phase == TouchPhase.Ended;
    }

    public override int RecoverSign()
    {
        // A touch exactly at mid-screen gives -1.
        if (SharedInfo.interaction.firstTouch.position.x > Screen.width/2)
        {
            return 1;
        }
        return -1;
    }

    public override void WakeUp()
    {
    }

    public override void CentralUpdate(float dt)
    {
        if (this.isAsleep || SharedInfo.interaction.touchDictionary.Count == 0 || !SharedInfo.levelSettings.gameOn)
        {
            return;
        }
        // Fetched on the first update that has touches, then kept once found.
        if (blockControl == null)
        {
            blockControl = SharedInfo.onScreenPause;
        }
        // A drag left idle for dragTimeOut seconds resets the control, dropping the aim and the
        // charge.
        if (this.dragTime.isRunning && this.dragTime.RunEnd(dt))
        {
            Reset();
        }
        // The charge timer is started only when a drag enters AIM_CLOSE, so it fires at most once
        // per aim.
        if (this.chargeTime.isRunning && this.chargeTime.RunEnd(dt))
        {
            this.chargeAttack = true;
            SharedInfo.mainPlayerController.ChargeReady();
        }
        foreach (GenericTouch current in SharedInfo.interaction.touchDictionary.Values)
        {
            if (current.phase == TouchPhase.Began)
            {
                // A valid new touch takes over tracking, even from a finger already tracked. The
                // center is set to the player's current screen position (z dropped) before the
                // first drag step.
                if (CheckTouchValid(current.position))
                {
                    this.fingerId = current.fingerId;
                    this.touchCount++;
                    this.analogCenter =
                        SharedInfo.mainCamera.WorldToScreenPoint(SharedInfo.mainPlayer);
                    this.setNewDrag(current.position);
                }
            }
            else if (current.phase == TouchPhase.Moved)
            {
                // A selected pause control ends dragging. This move then continues only if it
                // passes CheckTouchValid, which refuses it while the control is selected.
                if (blockControl != null && blockControl.isSelected)
                {
                    isDragging = false;
                }
                if (this.fingerId == current.fingerId )
                {
                    // && binds tighter than ||: a drag in progress always continues; otherwise the
                    // touch must lie within radius screen widths of the center and be valid.
                    if (this.isDragging || (current.position - this.analogCenter).magnitude < radius * Screen.width && CheckTouchValid(current.position))
                    {
                        this.setNewDrag(current.position);
                    }
                }
            }
            else if (current.phase == TouchPhase.Ended || current.phase == TouchPhase.Canceled)
            {
                // Lowered for every ending touch, tracked or not.
                this.touchCount--;
                // The final position is applied, the result is marked ripe and the control sleeps
                // until Reset. This also fires for an untracked finger once the count reaches
                // zero.
                if ((this.fingerId == current.fingerId && !this.ignoreNext) || this.touchCount == 0)
                {
                    this.setNewDrag(current.position);
                    this.isRipe = true;
                    this.isAsleep = true;
                    this.isDragging = false;
                    this.fingerId = -1;
                }
                else if (this.fingerId == current.fingerId && this.ignoreNext)
                {
                    this.ignoreNext = false;
                    this.isDragging = false;
                    this.fingerId = -1;
                }
            }
        }
    }

    public bool CheckTouchValid(Vector2 touchPos)
    {

        // A selected pause control overrides everything: tracking and ignoreNext are cleared and
        // the touch is refused.
        if (blockControl != null && blockControl.isSelected)
        {
            ignoreNext = false;
            isDragging = false;
            fingerId = -1;
            return false;
        }

        // Only bottom, left and right grips accept a touch; any other grip type refuses it.
        if (SharedInfo.mainPlayerController.gripType == GripType.BOTTOM)
        {
            return true;
        }
        else if (SharedInfo.mainPlayerController.gripType == GripType.RIGHT ||
                 SharedInfo.mainPlayerController.gripType == GripType.LEFT)
        {
            return true;
        }
        return false;
    }
}
