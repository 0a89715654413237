using UnityEngine;

/// <summary>
/// Sits at the root of every level scene and registers itself as SharedInfo.levelSettings. The
/// loader destroys its object, and with it the level, when the level unloads.
/// </summary>
public class LevelSettings : MonoBehaviour
{
	public bool gameOn;
	public bool bossFight;
	public SpawnPoint defaultSpawn;
	public CustomizationInterface customizationInterface;
	public Color playerRim;
	/// <summary>
	/// The level's touch broker, switched off while a menu or the customization screen is up.
	/// </summary>
	public InterfaceBroker levelBroker;

	void Awake()
	{
		SharedInfo.levelSettings = this;
	}

	public void FreezeBroker()
	{
		levelBroker.Activate(false);
	}

	public void ActivateBroker()
	{
		levelBroker.Activate(true);
	}
}
