/*
 * Empty type; MiniGameWallSlot.HidePlatform deactivates its GameObject.
 */
using UnityEngine;
public class WallPlatform : MonoBehaviour{
	
}
