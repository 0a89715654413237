/*
 * Tests level hazards and props in a scripted host: each test builds a scene inside Host.Build,
 * steps frames of fixed length, fires trigger enters, exits and collisions by hand, then checks
 * positions, enabled flags and play counts. Markets sets up the services each scene shares and the
 * camera zone, Piston, Hazard and Crate build the props, and Whole reads whether a crate is
 * intact. The piston, the metronome and the spikes' section carry an OffSwitch with the OFF-Check
 * tag. Entering the camera zone with their collider switches them on, and exiting it switches them
 * off, as the tests expect.
 */
using UnityEngine;
using Xunit;

/// <summary>J08 hazards and level props.</summary>
public class HazardTests : Game
{
	/// <summary>
	/// A trigger with the OffSwitchManager: Host.Enter and Host.Exit on it switch props on and off.
	/// </summary>
	Collider zone;
	/// <summary>
	/// The WOOD debris burst. Its isAwake flag turning true is how the tests see that a crate
	/// broke.
	/// </summary>
	DebrisBurst burst;
	/// <summary>
	/// Source behind the PISTON audio effect. Its plays count records each piston sound.
	/// </summary>
	AudioSource pistonSound;

	/// <summary>The loop, the markets (a WOOD burst, a PISTON sound), the camera at y 0 and its zone.</summary>
	void Markets()
	{
		Add<CentralUpdate>("Loop").zeroFrameStart = 0;
		Add<AttackBroker>("Attacks");
		Add<EffectMarket>("Effects");
		Add<AudioMarket>("Audio");
		Add<DebrisMarket>("Debris");
		burst = Add<DebrisBurst>("Burst");
		// isAwake starts false, so a later true can only come from a break in the test.
		burst.burstMeshes = new Transform[0];
		burst.burstLife = 0.5f;
		burst.isAwake = false;
		AudioEffect sound = Add<AudioEffect>("PistonSound");
		sound.type = AudioEffect.AudioEffectType.PISTON;
		sound.mySource = pistonSound = sound.gameObject.AddComponent<AudioSource>();
		pistonSound.clip = new AudioClip("piston", 0.2f);
		Add<Camera>("Cam").gameObject.AddComponent<CameraScrolling>().editAspect = new Camera[0];
		VerticalFocus focus = Add<VerticalFocus>("Focus");
		focus.transform.position = new Vector3(5, 0, 0);
		focus.cameraHeight = 20;
		zone = Add<BoxCollider>("CameraZone");
		zone.isTrigger = true;
		zone.gameObject.AddComponent<OffSwitchManager>();
	}

	/// <summary>A piston from y 0 up to y 6: push 12, retract 6, pauses of 1 s.</summary>
	static Piston Piston()
	{
		// The OffSwitch and the OFF-Check tag let the camera zone switch the piston on.
		GameObject go = Make("Piston", typeof(BoxCollider), typeof(OffSwitch));
		go.tag = "OFF-Check";
		Hazard(go, 0);
		Piston piston = go.AddComponent<Piston>();
		// Retract speed 6 is checked in the first test: 0.5 s of retraction lowers it from 6 to 3.
		piston.data = new PistonPrimitive { pushSpeed = 12, retractSpeed = 6, pauseTime = 1 };
		piston.startTarget = new GameObject("Start").transform;
		piston.startTarget.position = new Vector3(5, 0, 0);
		piston.endTarget = new GameObject("End").transform;
		piston.endTarget.position = new Vector3(5, 6, 0);
		return piston;
	}

	/// <summary>
	/// Gives a GameObject an OBSTACLE attack of the given damage and returns the hazard, so callers
	/// can set shouldAttack or call DidAttack.
	/// </summary>
	static DangerousObstacle Hazard(GameObject go, int damage)
	{
		DangerousObstacle hazard = go.AddComponent<DangerousObstacle>();
		hazard.attackPack = new AttackPack { attackType = AttackPack.AttackType.OBSTACLE, damage = damage };
		return hazard;
	}

	/// <summary>
	/// With damageLimit 2, the second test expects a hit of 1 to leave the crate whole and a hit of
	/// 2 to break it into a WOOD burst.
	/// </summary>
	static Destructable Crate(string name, Vector3 position)
	{
		GameObject go = Make(name, typeof(BoxCollider), typeof(MeshRenderer), typeof(Attackable), typeof(ReActivateMe), typeof(Destructable));
		go.tag = "Attackable";
		go.transform.position = position;
		Destructable crate = go.GetComponent<Destructable>();
		crate.damageLimit = 2;
		crate.burstType = DebrisBurst.BurstType.WOOD;
		return crate;
	}

	/// <summary>
	/// True only when ReActivateMe reports active and both the collider and the renderer are
	/// enabled.
	/// </summary>
	static bool Whole(Destructable crate)
	{
		return crate.GetComponent<ReActivateMe>().myStatus && crate.collider.enabled && crate.renderer.enabled;
	}

	[Fact]
	public void ThePistonRunsItsCycleOnceSwitchedOnAndBreaksTheCratesItMeets()
	{
		Piston piston = null;
		Destructable a = null, b = null;
		Host.Build(delegate {
			Markets();
			piston = Piston();
			a = Crate("CrateA", new Vector3(5, 6.5f, 0));
			b = Crate("CrateB", new Vector3(5, 6.2f, 0));
		});
		Transform p = piston.transform;
		// Thirty frames before the piston enters the zone leave it at the bottom, because it does
		// not move while switched off.
		Host.Frames(30, 0.05f);
		Assert.Equal(0f, p.position.y);

		Host.Enter(zone, piston.collider);
		// At 1.05 s after switching on it has not left y 0. By 1.3 s it is at 1.5, and by 1.55 s
		// it is at the top.
		Host.Frames(21, 0.05f);
		Assert.Equal(0f, p.position.y);
		Host.Frames(5, 0.05f);
		Assert.Equal(1.5f, p.position.y, 3);
		Host.Frames(5, 0.05f);
		Assert.Equal(6f, p.position.y, 3);
		// The PISTON sound has not played on arrival. It plays once two frames later.
		Assert.Equal(0, pistonSound.plays);
		Host.Frames(2, 0.05f);
		Assert.Equal(1, pistonSound.plays);

		DangerousObstacle hazard = piston.GetComponent<DangerousObstacle>();
		// Both crates are entered in the same frame, yet only the first DidAttack call afterwards
		// returns true.
		Host.Enter(piston.collider, a.collider);
		Host.Enter(piston.collider, b.collider);
		Assert.True(hazard.DidAttack());
		Assert.False(hazard.DidAttack());
		// The crates show as broken only after the next frame.
		Host.Frame(0.05f);
		Assert.False(Whole(a));
		Assert.False(Whole(b));
		Assert.True(burst.isAwake);

		// It holds 1 s at the top, then retracts at 6 a second.
		Host.Frames(19, 0.05f);
		// Nineteen more frames still find it at the top.
		Assert.Equal(6f, p.position.y, 3);
		Host.Frames(10, 0.05f);
		// Ten frames are 0.5 s at 6 a second, so 6 − 3 = 3.
		Assert.Equal(3f, p.position.y, 3);
		// Out of the camera zone, it stops where it is.
		Host.Exit(zone, piston.collider);
		// Twenty frames outside the zone leave it at 3.
		Host.Frames(20, 0.05f);
		Assert.Equal(3f, p.position.y, 3);
	}

	[Fact]
	public void AHitBelowTheLimitIsUsedUpAndLeavesTheCrate()
	{
		Destructable crate = null;
		DangerousObstacle weak = null, idle = null, saw = null;
		BlockingObstacle wall = null;
		Host.Build(delegate {
			Markets();
			crate = Crate("Crate", new Vector3(5, 3, 0));
			weak = Hazard(Make("Spikes", typeof(BoxCollider)), 1);
			idle = Hazard(Make("Idle", typeof(BoxCollider)), 2);
			idle.shouldAttack = false;
			saw = Hazard(Make("Saw", typeof(BoxCollider)), 2);
			wall = Add<BlockingObstacle>("Wall");
			wall.gameObject.AddComponent<BoxCollider>();
		});
		Attackable target = crate.GetComponent<Attackable>();
		// A hit of 1 sets gotAttack at once. The next frame clears it and leaves the crate, with a
		// limit of 2, whole with no burst.
		Host.Frame(0.05f);
		Host.Enter(weak.collider, crate.collider);
		Assert.True(target.gotAttack);
		Host.Frame(0.05f);
		Assert.True(Whole(crate));
		Assert.False(target.gotAttack);
		Assert.False(burst.isAwake);

		// With shouldAttack false, contact sets no attack.
		Host.Enter(idle.collider, crate.collider);
		Assert.False(target.gotAttack);
		// A BlockingObstacle sets gotBlocked rather than attacking.
		Host.Enter(wall.collider, crate.collider);
		Assert.True(target.gotBlocked);

		// A solid collision attacks as a trigger does.
		Host.Collide(saw.collider, crate.collider);
		// As with trigger hits, the break shows only after a frame.
		Host.Frame(0.05f);
		Assert.False(Whole(crate));
		Assert.True(burst.isAwake);
	}

	[Fact]
	public void APistonStaysOutWhileThePlayerIsAboveAndAMetronomePausesAtEachEnd()
	{
		Piston piston = null;
		MetranomeOnY metronome = null;
		Host.Build(delegate {
			Markets();
			piston = Piston();
			GameObject go = Make("Metronome", typeof(BoxCollider), typeof(OffSwitch), typeof(MetranomeOnY));
			go.tag = "OFF-Check";
			metronome = go.GetComponent<MetranomeOnY>();
			metronome.rotationSpeed = 1;
			metronome.offswitch = go.GetComponent<OffSwitch>();
		});
		// The player is at y 10, above the piston's top at y 6.
		SharedInfo.mainPlayer = new Vector3(5, 10, 0);
		Host.Frame(0.05f);
		Host.Enter(zone, metronome.collider);
		Host.Enter(zone, piston.collider);
		Host.Frames(16, 0.05f);
		// Sixteen frames at rotationSpeed 1 give 0.8. It holds there for nine frames, then starts
		// back, 0.05 lower one frame later.
		Assert.Equal(0.8f, metronome.rotation, 3);
		Host.Frames(9, 0.05f);
		Assert.Equal(0.8f, metronome.rotation, 3);
		Host.Frame(0.05f);
		Assert.Equal(0.75f, metronome.rotation, 3);
		Host.Exit(zone, metronome.collider);

		// Sixty frames, which is 3 s, leave the piston at the top while the player is above it.
		// The metronome, switched off, stays at 0.75.
		Host.Frames(60, 0.05f);
		Assert.Equal(6f, piston.transform.position.y, 3);
		Assert.Equal(0.75f, metronome.rotation, 3);
		SharedInfo.mainPlayer = new Vector3(5, 2, 0);
		// With the player down at y 2, eleven frames bring the piston to 3, which at 6 a second is
		// 0.5 s of retraction.
		Host.Frames(11, 0.05f);
		Assert.Equal(3f, piston.transform.position.y, 3);
	}

	[Fact]
	public void TheBeltCarriesItsTredsRoundAndRestoresABrokenOneAtTheWrap()
	{
		ConveyerBelt belt = null;
		Destructable[] treds = new Destructable[2];
		DangerousObstacle saw = null;
		Host.Build(delegate {
			Markets();
			belt = Add<ConveyerBelt>("Belt");
			belt.data = new ConveyerBeltPrimitive { tredSpeed = 10 };
			belt.targets = new Transform[3];
			float[] heights = { 0, 3, 8 };
			for (int i = 0; i < 3; i++)
			{
				belt.targets[i] = new GameObject("Target" + i).transform;
				belt.targets[i].position = new Vector3(5, heights[i], 0);
			}
			treds[0] = Crate("Tred0", Vector3.zero);
			treds[1] = Crate("Tred1", Vector3.zero);
			belt.tredObject = new[] { treds[0].gameObject, treds[1].gameObject };
			belt.objectActivation = new[] { treds[0].GetComponent<ReActivateMe>(), treds[1].GetComponent<ReActivateMe>() };
			saw = Hazard(Make("Saw", typeof(BoxCollider)), 2);
		});
		// The path runs 0, 3, 8 up the wall: 8 long, the treds 4 apart.
		Host.Frame(0.05f);
		// One frame at tredSpeed 10 moves each tred 0.5: tred 0 from 0 to 0.5 and tred 1 from 4 to
		// 4.5.
		Assert.Equal(0.5f, treds[0].transform.position.y, 3);
		Assert.Equal(4.5f, treds[1].transform.position.y, 3);
		Host.Enter(saw.collider, treds[1].collider);
		Host.Frames(6, 0.05f);
		// Six frames add 3, so tred 1 reaches 7.5, broken by the saw.
		Assert.Equal(7.5f, treds[1].transform.position.y, 3);
		Assert.False(Whole(treds[1]));
		Host.Frame(0.05f);
		// The next 0.5 brings it to 8, the end of the path, where it wraps to 0 and is whole
		// again. Tred 0 reaches 4.
		Assert.Equal(0f, treds[1].transform.position.y, 3);
		Assert.True(Whole(treds[1]));
		Assert.Equal(4f, treds[0].transform.position.y, 3);
	}

	[Fact]
	public void APortalThrowsACrateOutAndASpotGoesWhenThePlayerTouchesIt()
	{
		FallingBreakable crate = null;
		Collider portalIn = null, player = null, enemy = null;
		Spot spot = null;
		Host.Build(delegate {
			Markets();
			Portal portal = Add<Portal>("Portal");
			portal.portalIn = portal.transform;
			portal.portalOut = new GameObject("Out").transform;
			portal.portalOut.position = new Vector3(5, 10, 0);
			portal.targetOut = new GameObject("Target").transform;
			portal.targetOut.position = new Vector3(6, 11, 0);
			portalIn = Add<BoxCollider>("PortalIn");
			// RemoteTrigger passes the PortalIn trigger on to the portal.
			portalIn.gameObject.AddComponent<RemoteTrigger>().recieverObject = portal;
			crate = Make("Crate", typeof(BoxCollider), typeof(Rigidbody), typeof(FallingBreakable)).GetComponent<FallingBreakable>();
			crate.tag = "Attackable";
			crate.transform.position = new Vector3(5, 1, 0);
			spot = Make("Spot", typeof(BoxCollider), typeof(Spot)).GetComponent<Spot>();
			player = Add<BoxCollider>("Player");
			player.tag = "Player";
			enemy = Add<BoxCollider>("Enemy");
			enemy.tag = "Enemy";
		});
		Host.Frame(0.05f);
		Host.Enter(portalIn, crate.collider);
		// The crate lands on portalOut with z −0.85. Its velocity (4, 4, 0) points from portalOut
		// (5, 10) toward targetOut (6, 11).
		Assert.Equal(new Vector3(5, 10, -0.85f), crate.transform.position);
		Assert.Equal(new Vector3(4, 4, 0), crate.rigidbody.velocity);

		// An Enemy touch leaves the spot active, and only the Player touch makes it inactive.
		Host.Enter(spot.collider, enemy);
		Assert.True(spot.gameObject.active);
		Host.Enter(spot.collider, player);
		Assert.False(spot.gameObject.active);
	}

	[Fact]
	public void RetractingSpikesKeepTheirMagnetOffWhileTheEnemyThatHidThemIsInside()
	{
		RetractingSpikes spikes = null;
		Collider section = null, enemy = null;
		Host.Build(delegate {
			Markets();
			// The spikes take their OffSwitch from this section, so switching the section switches
			// the magnet.
			section = Make("Section", typeof(BoxCollider), typeof(OffSwitch)).collider;
			section.tag = "OFF-Check";
			GameObject go = Make("Spikes", typeof(BoxCollider), typeof(PassiveAggressor));
			Hazard(go, 1);
			spikes = go.AddComponent<RetractingSpikes>();
			spikes.retractionDistance = 2;
			spikes.retractionTime = 0.5f;
			spikes.retracableSpikes = new GameObject("Blades").transform;
			spikes.magnet = Add<BoxCollider>("Magnet");
			spikes.offswitch = section.GetComponent<OffSwitch>();
			enemy = Add<BoxCollider>("Enemy");
			enemy.tag = "Enemy";
		});
		Host.Frame(0.05f);
		Host.Enter(zone, section);
		Host.Frames(10, 0.05f);
		// Ten frames after the section is switched on, the magnet is enabled.
		Assert.True(spikes.magnet.enabled);

		Host.Enter(spikes.collider, enemy);
		Host.Frames(3, 0.05f);
		// With an enemy inside the spikes, the magnet is off within three frames and back on one
		// frame after the enemy leaves.
		Assert.False(spikes.magnet.enabled);
		Host.Exit(spikes.collider, enemy);
		Host.Frame(0.05f);
		Assert.True(spikes.magnet.enabled);

		// The section's switch still turns the magnet off and back on.
		Host.Exit(zone, section);
		// One frame after the section leaves the zone, the magnet is off.
		Host.Frame(0.05f);
		Assert.False(spikes.magnet.enabled);
		Host.Enter(zone, section);
		Host.Frames(10, 0.05f);
		Assert.True(spikes.magnet.enabled);
	}
}
