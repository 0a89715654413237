/*
 * A Brokerable carrying an AttackPack whose attackDir is stored in local space;
 * AdjustedAttackDirection turns it into a world-space offset from this object's position.
 */
using UnityEngine;

public class PassiveAggressor : Brokerable
{
    public AttackPack attackPack;

    public Transform myTransform;

    public bool blockDamage;

    public bool staticTransform;
    private Vector3 myCurrentPosition;


    // Use this for initialization
    void Start()
    {
        myTransform = transform;
        myCurrentPosition = myTransform.position;
    }

    public Vector3 AdjustedAttackDirection()
    {
        if (!staticTransform)
            myCurrentPosition = myTransform.position;
        // TransformPoint applies position, rotation and scale; on an unrotated, unscaled object at
        // (5,0,0), a local (1,0,0) gives (6,0,0) - (5,0,0) = (1,0,0).
        return myTransform.TransformPoint(attackPack.attackDir) - myCurrentPosition;
    }
}
