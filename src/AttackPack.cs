/*
 * A serializable bundle describing one attack: where it came from, its direction, its delay, its
 * kind and its damage, handed to Attackable.Attack.
 */
using System;

using UnityEngine;

[Serializable]
public class AttackPack
{
    public enum AttackType
    {
        SWORD = 0,
        PROJECTILE = 1,
        STOMP = 2,
        OBSTACLE = 3,
        AREA = 4,
        UNBROKEN = 5,
        SLOW = 6,
        BLAST = 7
    }

    public Vector3 attackerPosition;
    public Vector3 attackDir;
    /// <summary>
    /// Attackable treats values above 0.1 as a delayed attack and anything smaller as immediate.
    /// </summary>
    public float attackDelay;
    public AttackType attackType;
    public int damage;
}
