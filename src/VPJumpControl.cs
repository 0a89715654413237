/*
 * Turns one finger's drag into the jump aim, in normal or slingshot mode. CentralUpdate tracks the
 * first finger down and passes its positions to setNewDrag while it moves near analogCenter or is
 * already dragging. In PULL_BACK the finger must first get further than pullBackThreshold from the
 * center. The control then locks into AIM_CLOSE, where the aim moves against the finger at a third
 * of its speed. Lifting the tracked finger makes the result ripe and sleeps the control until
 * Reset; slingshot mode reverses both the output and center pushes.
 */
using System;
using UnityEngine;

public class VPJumpControl : JumpController
{
    /// <summary>
    /// Reach, in screen pixels from analogCenter, within which a move can start a drag.
    /// </summary>
    private float radius = 200f;

    private int fingerId = -1;

    private float dragTimeOut = 1f;

    private float chargeTimeThreshold = 0.1f;

    public VPJumpControl.JumpControlState state;

    public float pullBackThreshold;

    public Vector2 oldDrag;

    public Vector2 aimDrag;
    
    public VPJumpControl.JumpControlAxis axis;

    public float axisOrigin;

    public Vector2 analogCenter;

    private Vector2 _slingShotOutput;

    public override Vector2 analogOutput
    {
        get
        {
            // In slingshot mode the stored vector is reported reversed. Magnitude checks also read
            // through here, and the sign does not change them.
            if (this.isSlingShot)
            {
                this._slingShotOutput = this._analogOutput;
                this._slingShotOutput *= -1f;
                return this._slingShotOutput;
            }
            return this._analogOutput;
        }
    }

    private Vector2 _analogOutput;

    private Vector2 lastInput;

    public bool touchAnywhere;

    public bool isSlingShot;

    private bool isAsleep;

    private int touchCount;

    private Timer dragTime;

    private Timer chargeTime;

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
    }

    /// <summary>
    /// Clears state, then normalizes the stored vector in place; slingshot returns its reverse,
    /// e.g. stored (3,4) gives (-0.6,-0.8).
    /// </summary>
    public override Vector2 Harvest()
    {
        this.Clear();
        this._analogOutput.Normalize();
        if (this.isSlingShot)
        {
            this._slingShotOutput = this._analogOutput;
            this._slingShotOutput *= -1f;
            return this._slingShotOutput;
        }
        return this._analogOutput;
    }

    public void Clear()
    {
        this.chargeTime.End();
        this.chargeAttack = false;
        this.state = VPJumpControl.JumpControlState.PULL_BACK;
        this.dragTime.End();
        this.touchCount = 0;
        this.isRipe = false;
    }

    public override void Reset()
    {
        this.isAsleep = false;
        this.Clear();
    }

    /// <summary>
    /// Reversing the push in slingshot mode makes the reported output shift the same way in both
    /// modes: each gives the old output minus push.
    /// </summary>
    public override void PushCenter(Vector2 push)
    {
        if (this.isSlingShot)
        {
            push = -push;
        }
        this.analogCenter += push;
    }

    private void setNewDrag(Vector2 newDrag)
    {
        if (!this.isDragging)
        {
            SharedInfo.mainPlayerController.StartDrag();
        }
        this.isDragging = true;
        if (this.state == VPJumpControl.JumpControlState.PULL_BACK)
        {
            // On a single axis, the center's other coordinate follows the finger, offset by
            // axisOrigin, so that part of the reported output stays fixed. E.g. X_AXIS, axisOrigin
            // 40, finger y 300: the center y is 260 and output y is 40. In slingshot the center y
            // is 340, the stored y is -40 and the reported y is 40.
            if (this.axis == VPJumpControl.JumpControlAxis.X_AXIS)
            {
                this.analogCenter.y = newDrag.y;
                if (this.isSlingShot)
                {
                    this.analogCenter.y += this.axisOrigin;
                }
                else
                {
                    this.analogCenter.y -= this.axisOrigin;
                }
            }
            else if (this.axis == VPJumpControl.JumpControlAxis.Y_AXIS)
            {
                this.analogCenter.x = newDrag.x;
                if (this.isSlingShot)
                {
                    this.analogCenter.x += this.axisOrigin;
                }
                else
                {
                    this.analogCenter.x -= this.axisOrigin;
                }
            }
            this._analogOutput = newDrag - this.analogCenter;
            // Past the threshold the pull-back locks, and aiming starts from the current finger
            // point; the charge timer starts this once.
            if (this.analogOutput.magnitude > this.pullBackThreshold)
            {
                SharedInfo.mainPlayerController.PullBackLock();
                this.state = VPJumpControl.JumpControlState.AIM_CLOSE;
                this.aimDrag = newDrag;
                this.chargeTime.Countdown(this.chargeTimeThreshold);
            }
        }
        else if (this.state == VPJumpControl.JumpControlState.AIM_CLOSE)
        {
            if (this.axis == VPJumpControl.JumpControlAxis.X_AXIS)
            {
                // The aim moves against the finger at a third of its step: a 30-pixel move right
                // shifts aimDrag 10 left.
                this.aimDrag.x -= (newDrag.x - this.oldDrag.x)/3f;
            }
            else if (this.axis == VPJumpControl.JumpControlAxis.Y_AXIS)
            {
                this.aimDrag.y -= (newDrag.y - this.oldDrag.y)/3f;
            }
            else
            {
                this.aimDrag -= (newDrag - this.oldDrag)/3f;
            }
            this._analogOutput = this.aimDrag - this.analogCenter;
            // Keeps aimDrag at least pullBackThreshold from the center; this call's output is not
            // recalculated.
            if (this.analogOutput.magnitude < this.pullBackThreshold)
            {
                this.aimDrag = this.analogCenter + this._analogOutput.normalized*this.pullBackThreshold;
            }
        }
        this.oldDrag = newDrag;
        this.dragTime.Countdown(this.dragTimeOut);
    }

    public override bool CheckRecover()
    {
        // True when a first touch exists and it has ended or been canceled.
        return SharedInfo.interaction.touchDictionary.Count > 0 &&
               (SharedInfo.interaction.firstTouch.phase == TouchPhase.Canceled ||
                SharedInfo.interaction.firstTouch.phase == TouchPhase.Ended);
    }

    public override int RecoverSign()
    {
        // Follows the first touch's horizontal movement; no movement gives -1.
        if (SharedInfo.interaction.firstTouch.delta.x > 0f)
        {
            return 1;
        }
        return -1;
    }

    public override void CentralUpdate(float dt)
    {
        if (this.isAsleep || SharedInfo.interaction.touchDictionary.Count == 0 || !SharedInfo.levelSettings.gameOn)
        {
            return;
        }
        // A drag left idle for dragTimeOut seconds resets the control.
        if (this.dragTime.isRunning && this.dragTime.RunEnd(dt))
        {
            Reset();
        }
        if (this.chargeTime.isRunning && this.chargeTime.RunEnd(dt))
        {
            this.chargeAttack = true;
            SharedInfo.mainPlayerController.ChargeReady();
        }
        foreach (GenericTouch current in SharedInfo.interaction.touchDictionary.Values)
        {
            if (current.phase == TouchPhase.Began)
            {
                // A second finger while one is tracked is only counted; the later touches in this
                // frame are still read.
                if (this.fingerId != -1)
                {
                    this.touchCount++;
                    continue;
                }
                this.fingerId = current.fingerId;
                this.touchCount++;
                // With touchAnywhere the center moves to where the finger lands, unless a drag is
                // already running; otherwise it stays where it was. No drag step runs until the
                // finger moves.
                if (this.touchAnywhere && !this.isDragging)
                {
                    this.analogCenter = current.position;
                }
            }
            else if (current.phase == TouchPhase.Moved)
            {
                if (this.fingerId == current.fingerId)
                {
                    // A move starts a drag only within radius of the center; after that, every
                    // move counts.
                    if (this.isDragging || (current.position - this.analogCenter).magnitude < this.radius)
                    {
                        this.setNewDrag(current.position);
                    }
                }
            }
            else if (current.phase == TouchPhase.Ended || current.phase == TouchPhase.Canceled)
            {
                // Only the tracked finger's release counts here, and touchCount is not lowered.
                if (this.fingerId == current.fingerId && !this.ignoreNext)
                {
                    this.setNewDrag(current.position);
                    this.isRipe = true;
                    this.isAsleep = true;
                    this.isDragging = false;
                    this.fingerId = -1;
                }
                else if (this.fingerId == current.fingerId && this.ignoreNext)
                {
                    // With ignoreNext set, this release yields no result and uses up the flag.
                    this.ignoreNext = false;
                    this.isDragging = false;
                    this.fingerId = -1;
                }
            }
        }
    }
}
