/*
 * Serializable spawn settings: patrol points, whether chasing is on, and a velocity.
 */
using System;

using UnityEngine;

[Serializable]
public class SpawnPack
{
    public Transform[] patrols;
    public bool chaseIsOn;
    public Vector3 velocity;
}
