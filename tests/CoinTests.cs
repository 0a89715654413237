/*
 * Exercises coin pickups in a scene that Scene builds once per test. Pooled Coin objects sit on
 * CoinSpot triggers. When the collider tagged Player touches a spot, the spot pays the
 * VirtualBank, plays one of two COLLECT emitters and gives its coin back to the pool. Live balance
 * is read from VirtualBank.balance.item and the stored one through Saved; the tests expect the
 * stored value to change only after AddMoney or Quit. Every spot shares gateSwitch, so the gating
 * test wakes and sleeps them together. The optional callback adds objects that need the markets,
 * the spots and the player to exist already.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J12 coins and the bank.</summary>
public class CoinTests : Game
{
	CoinSpot a, b;
	Coin[] coins;
	AudioEffect[] sounds;
	OffSwitch gateSwitch;
	BoxCollider player;
	Camera uiCam;
	GameObject addMoney;
	TextMesh balanceText;

	/// <summary>
	/// Builds a spot as a trigger box with ReActivateMe and a renderer, gated by the given switch;
	/// the tests read each of these components to see whether the spot has gone to sleep.
	/// </summary>
	static CoinSpot Spot(string name, Vector3 position, OffSwitch offswitch)
	{
		CoinSpot spot = Make(name, typeof(BoxCollider), typeof(ReActivateMe), typeof(MeshRenderer)).AddComponent<CoinSpot>();
		spot.transform.position = position;
		spot.collider.isTrigger = true;
		spot.offswitch = offswitch;
		spot.collect = AudioEffect.AudioEffectType.COLLECT;
		return spot;
	}

	/// <summary>The coin set: markets, two COLLECT emitters, the pooled coins, spots A and B, the player and the AddMoney button.</summary>
	void Scene(int coinCount, System.Action more)
	{
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			Add<EffectMarket>("Effects");
			Add<AudioMarket>("Audio");
			sounds = new AudioEffect[2];
			// Two COLLECT emitters: the tests show pickups using them in turn, sounds[0] then
			// sounds[1], each one moved to the spot and given the next pitch.
			for (int i = 0; i < 2; i++)
			{
				sounds[i] = Add<AudioEffect>("Collect" + i);
				sounds[i].type = AudioEffect.AudioEffectType.COLLECT;
				sounds[i].mySource = sounds[i].gameObject.AddComponent<AudioSource>();
				sounds[i].mySource.clip = new AudioClip("collect", 1);
			}
			// Pickups step through this pitch sequence and wrap, so the fourth pickup in a test
			// gets 1.0 again.
			Add<CoinMarket>("Coins").pitchSequence = new float[] { 1.0f, 1.1f, 1.2f };
			// With only two coins, a test that adds spots C and D leaves two of the four spots
			// without a coin.
			coins = new Coin[coinCount];
			for (int i = 0; i < coinCount; i++)
				coins[i] = Add<Coin>("Coin" + i);
			gateSwitch = Add<OffSwitch>("Gate0Switch");
			a = Spot("A", new Vector3(2, 5, 0), gateSwitch);
			b = Spot("B", new Vector3(6, 5, 0), gateSwitch);
			player = Add<BoxCollider>("P");
			// The player starts at x -50, away from every spot, so contact happens only through
			// Host.Enter.
			player.transform.position = new Vector3(-50, 0, 0);
			player.tag = "Player";
			balanceText = Add<BankBalanceUpdate>("Balance").bankBalance = new GameObject("BalanceText").AddComponent<TextMesh>();
			// Runs after gateSwitch and the player exist but before the AddMoney button and the
			// menu camera, so extra spots can use the shared switch.
			if (more != null)
				more();
			addMoney = Button("AddMoney", new Vector3(100, 0, 10));
			addMoney.AddComponent<AddMoney>();
			// Buttons are placed around x 100, where this camera is moved, so Tap can hit them.
			uiCam = MenuInput(false);
			uiCam.transform.position = new Vector3(100, 0, 0);
		});
	}

	/// <summary>
	/// The balance as stored in PlayerPrefs, as opposed to the live VirtualBank value.
	/// </summary>
	static int Saved()
	{
		return PlayerPrefs.GetInt("Player-coinTotal");
	}

	[Fact]
	public void PickupsPayTheBankAndAddMoneySavesIt()
	{
		Scene(2, null);
		Host.Frame(0.1f);
		// After one frame each spot holds a pooled coin at its own position, with z set to -1.
		Assert.Equal(new Vector3(2, 5, -1), a.coin.transform.position);
		Assert.Equal(new Vector3(6, 5, -1), b.coin.transform.position);
		// Balance starts at 1, both live and saved.
		Assert.Equal(1, VirtualBank.balance.item);
		Assert.Equal(1, Saved());

		Host.Enter(a.collider, player);
		Host.Frames(3, 0.1f);
		Host.Enter(b.collider, player);
		// Two pickups pay 1 each, 1 + 2 = 3, while the saved value stays at 1.
		Assert.Equal(3, VirtualBank.balance.item);
		Assert.Equal(2, StatisticTracker.sessionCoins);
		foreach (Coin coin in coins)
		{
			// Collected coins go back to the pool's parked position and are inactive.
			Assert.Equal(new Vector3(0, -25, 0), coin.transform.position);
			Assert.False(coin.isActive);
		}
		foreach (CoinSpot spot in new[] { a, b })
		{
			Assert.False(spot.GetComponent<ReActivateMe>().myStatus);
			Assert.False(spot.collider.enabled);
			Assert.False(spot.renderer.enabled);
			Assert.False(spot.isAwake);
			Assert.Null(spot.coin);
		}
		Assert.Equal(new Vector3(2, 5, 0), sounds[0].transform.position);
		Assert.Equal(1.0f, sounds[0].mySource.pitch);
		Assert.Equal(new Vector3(6, 5, 0), sounds[1].transform.position);
		Assert.Equal(1.1f, sounds[1].mySource.pitch);
		Assert.Equal(1, Saved());

		Tap(uiCam, addMoney.transform);
		// AddMoney adds 1000 (3 + 1000 = 1003). Unlike a pickup, it also saves the total and
		// refreshes the balance text.
		Assert.Equal(1003, VirtualBank.balance.item);
		Assert.Equal(1003, Saved());
		Assert.Equal("1003", balanceText.text);
	}

	static int Count(string line)
	{
		// Counts the log lines that equal the given text exactly.
		return Host.log.FindAll(l => l == line).Count;
	}

	[Fact]
	public void AnEmptyPoolLeavesASpotBareUntilACoinIsReturned()
	{
		CoinSpot c = null, d = null;
		Scene(2, delegate {
			c = Spot("C", new Vector3(4, 8, 0), gateSwitch);
			d = Spot("D", new Vector3(8, 8, 0), gateSwitch);
		});
		// The gate's start pass reactivates the four spots, one a frame; C and D stay bare.
		Host.Frames(4, 0.1f);
		Assert.Null(c.coin);
		Assert.Equal(8, Count("NULL-COIN"));

		// A contact that is not the player's is ignored; a bare spot pays nothing but still sounds.
		Host.Enter(a.collider, Add<BoxCollider>("Crate"));
		Host.Enter(d.collider, player);
		// The crate's contact left A's coin where it was.
		Assert.NotNull(a.coin);
		Assert.Equal(1, VirtualBank.balance.item);
		Assert.Equal(0, StatisticTracker.sessionCoins);
		Assert.False(d.GetComponent<ReActivateMe>().myStatus);
		// The first pickup in this test, at bare spot D, uses emitter 0 at pitch 1.0, placed at D.
		Assert.Equal(new Vector3(8, 8, 0), sounds[0].transform.position);
		Assert.Equal(1.0f, sounds[0].mySource.pitch);

		Host.Frames(3, 0.1f);
		Coin aCoin = a.coin;
		Host.Enter(a.collider, player);
		Assert.Equal(1.1f, sounds[1].mySource.pitch);
		Host.Frame(0.1f);
		// The coin A gave back goes to the bare spot C within one frame, at C's position with z
		// -1.
		Assert.Same(aCoin, c.coin);
		Assert.Equal(new Vector3(4, 8, -1), aCoin.transform.position);
		int bare = Count("NULL-COIN");
		Host.Frames(10, 0.1f);
		// Once C has a coin, the NULL-COIN count stops growing.
		Assert.Equal(bare, Count("NULL-COIN"));

		// The pitch sequence wraps after its last entry.
		Host.Enter(c.collider, player);
		Assert.Equal(1.2f, sounds[0].mySource.pitch);
		Host.Frames(3, 0.1f);
		Host.Enter(b.collider, player);
		Assert.Equal(new Vector3(6, 5, 0), sounds[1].transform.position);
		Assert.Equal(1.0f, sounds[1].mySource.pitch);
		// The paid pickups were A, C and B: 1 + 3 = 4.
		Assert.Equal(4, VirtualBank.balance.item);
		Assert.Equal(3, StatisticTracker.sessionCoins);
	}

	[Fact]
	public void AGatedOffSpotHandsItsCoinBackAndSleeps()
	{
		BoxCollider zone = null;
		Scene(2, delegate {
			zone = Add<BoxCollider>("CameraZone");
			zone.isTrigger = true;
			zone.gameObject.AddComponent<OffSwitchManager>();
			gateSwitch.gameObject.AddComponent<BoxCollider>().tag = "OFF-Check";
		});
		Host.Frame(0.1f);
		// The OffSwitchManager zone starts apart from the switch tagged OFF-Check, so the gate is
		// off and the spots sleep without coins.
		Assert.True(gateSwitch.OFF);
		Assert.Null(a.coin);
		Assert.False(a.isAwake);

		Host.Enter(zone, gateSwitch.collider);
		// Entering the zone wakes the spots; it can take several frames before both are given
		// coins.
		RunUntil(() => a.coin != null && b.coin != null, 12, 0.1f);
		Assert.Equal(new Vector3(2, 5, -1), a.coin.transform.position);

		// Leaving the zone turns the gate off again: each spot hands its coin back to the pool and
		// sleeps.
		Host.Exit(zone, gateSwitch.collider);
		Host.Frames(12, 0.1f);
		Assert.Null(a.coin);
		Assert.Null(b.coin);
		Assert.False(a.isAwake);
		foreach (Coin coin in coins)
		{
			Assert.False(coin.isActive);
			Assert.Equal(new Vector3(0, -25, 0), coin.transform.position);
		}
	}

	[Fact]
	public void CoinsSurviveANewSessionOnceSaved()
	{
		// A saved total from an earlier session, which the bank reads when it opens.
		PlayerPrefs.SetInt("Player-coinTotal", 998);
		GameObject quit = null;
		Scene(2, delegate {
			quit = Button("Quit", new Vector3(100, 3, 10));
			quit.AddComponent<QuitApplication>();
		});
		Host.Frame(0.1f);
		Assert.Equal(998, VirtualBank.balance.item);

		Host.Enter(a.collider, player);
		Assert.False(StatisticTracker.sessionCoinReward);
		Host.Frames(3, 0.1f);
		Host.Enter(b.collider, player);
		// The reward flag is false after the first pickup and true after the second, with the live
		// balance at 998 + 2 = 1000; nothing has been saved yet.
		Assert.True(StatisticTracker.sessionCoinReward);
		Assert.Equal(998, Saved());

		// Quitting stores the live total, and OpenForBusiness then reads 1000 back as a new
		// session would.
		Tap(uiCam, quit.transform);
		Assert.True(Logged("QUIT"));
		VirtualBank.OpenForBusiness();
		Assert.Equal(1000, VirtualBank.balance.item);
	}

	[Fact]
	public void AFallingCoinPaysOnceThenParksItsCrate()
	{
		FallingBreakable crate = null;
		Effect sparkle = null;
		Scene(2, delegate {
			sparkle = Add<Effect>("CoinEffect");
			sparkle.type = Effect.EffectType.COIN;
			sparkle.particles = new SubEffectParticle[0];
			sparkle.nested = new SubEffectNested[0];
			crate = Make("CoinCrate", typeof(Rigidbody), typeof(BoxCollider)).AddComponent<FallingBreakable>();
			crate.transform.position = new Vector3(5, 12, 0);
			crate.spawnBlock = true;
			// CoinFall makes the crate pay the way a coin spot does.
			crate.gameObject.AddComponent<CoinFall>().collect = AudioEffect.AudioEffectType.COLLECT;
		});
		Host.Frame(0.1f);
		Host.Enter(crate.collider, player);
		// One coin is paid, 1 + 1 = 2, and both the COIN effect and a collect sound play at the
		// crate.
		Assert.Equal(2, VirtualBank.balance.item);
		Assert.Equal(new Vector3(5, 12, 0), sparkle.transform.position);
		Assert.Equal(new Vector3(5, 12, 0), sounds[0].transform.position);
		Assert.False(crate.IsAlive());
		// The spent crate is parked out of play.
		Assert.Equal(new Vector3(20, -20, 0), crate.transform.position);

		// A second contact with the parked crate pays nothing.
		Host.Enter(crate.collider, player);
		Assert.Equal(2, VirtualBank.balance.item);
		Assert.Equal(1, StatisticTracker.sessionCoins);
	}
}
