/*
 * Serializable holder for an Animation and its transform, which Start copies from the animation's
 * object.
 */
using UnityEngine;
using System;

[Serializable]
public class Tentacle
{
		public Animation display;
		public Transform myTransform;
		
		public void Start()
		{
				myTransform = display.transform;
		}
}
