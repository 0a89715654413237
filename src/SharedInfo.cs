/*
 * Global registry of scene-wide services and objects, held in public static fields that other code
 * assigns and reads directly. Nothing here sets them up, so each stays null, or a zero vector or
 * float, until other code fills it, and readers rely on that happening first.
 */
using UnityEngine;

public static class SharedInfo
{
	public static
		LevelSettings levelSettings;
	
	public static
		LevelAssetBundles levelAssetBundles;
	
	public static
		CentralUpdate centralUpdate;
	
	public static
		AttackBroker attackBroker;
	
	public static
		GripBroker gripBroker;
	
	public static
		HumanInteraction interaction;

	public static
		Dragable onScreenPause;

	public static
		EffectMarket effectsMarket;

	public static
		DebrisMarket debrisMarket;

	public static
		AudioMarket audioMarket;

	public static
		VerticalGating verticalGating;

	public static
		SoundTrack soundtrack;

	/// <summary>
	/// An explicit null matches the default a static reference already has.
	/// </summary>
	public static
		VerticalFocus cameraFocus = null;

	public static
		Camera mainCamera;

	public static
		ActionCamera cameraScrolling;
	
	public static
		Light singleLight;
	public static
		float singleLightIntensity;
	public static
		TintGroupManager tintManager;
	public static
		MiniGameScoreBoard scoreboard;
	public static
		VirtualProductManager virtualProductManager;
	public static
		MenuListActions storeMenu;
	public static
		VirtualPurchaseLock checkLock;
	public static
		SharedSettings sharedSettings;
	public static
		AssetBundleLoader assetBundleLoader;
	public static
		JumpController stickControl;
	/// <summary>
	/// A position stored by value, so it goes stale unless reassigned whenever the player moves.
	/// </summary>
	public static
		Vector3 mainPlayer;
	public static
		Transform lastGrip;
	public static
		NinjaController mainPlayerController;
}
