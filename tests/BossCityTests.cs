/*
 * Exercises the city boss fight. Scene builds the hero set, a fader, looping music, the boss with
 * its clips, three locked button grips each with an explosion, eight voices, four belt setups,
 * health pips with a HUD, a conveyor, two remote triggers and the hide-and-show helper. It then
 * puts the hero on the belt and turns the boss on. Hit plays one round: both triggers, a drag that
 * jumps the hero, and contact with a button grip. The tests follow the boss through CLIMB, BELTS,
 * FACE and REJECTION, and collect loading:begin scene numbers in loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J26 boss fight: city.</summary>
public class BossCityTests : Game
{
	/// <summary>
	/// At 0.05 s per frame, 20 frames make one second, which is the unit the frame counts below are
	/// built on.
	/// </summary>
	const float dt = 0.05f;
	NinjaController hero;
	BossFightCity boss;
	BossFightHealth health;
	MPHideAndShow hideShow;
	Collider trigger0, trigger1;
	Gripable belt;
	List<int> loads = new List<int>();

	/// <summary>The boss scene (plus `more`), turned on, with the hero on the belt.</summary>
	void Scene(Action more)
	{
		Host.Build(delegate {
			hero = PlayerTests.BuildPlayerSet(3, true);
			BuildFader();
			SoundTrack music = Add<SoundTrack>("Music");
			music.playOnAwake = true;
			music.loops = new[] { new StartLoop() };
			music.loops[0].loop = new AudioClip("Loop", 8);
			GameObject go = new GameObject("Boss");
			boss = go.AddComponent<BossFightCity>();
			boss.boss = go.AddComponent<Animation>();
			foreach (string clip in new[] { "Still", "Idle", "Attack", "Hit", "Laugh", "Sweat", "Throw_Left", "Throw_Right", "Throw_Top", "Death" })
				boss.boss.AddClip(new AnimationClip(clip, 1, clip.Length < 5 ? WrapMode.Loop : WrapMode.Once));
			boss.bossIdle = new RandomAnimation();
			boss.bossIdle.clips = new[] { new AnimationClip("Sweat", 1, WrapMode.Once) };
			BossButton[] buttons = { boss.left = new BossButton(), boss.right = new BossButton(), boss.top = new BossButton() };
			boss.bossExplosion = new Effect[3];
			for (int i = 0; i < 3; i++)
			{
				// The buttons sit at x 5.5 and y 3.4, at z 0, 4 and 8. They start locked.
				buttons[i].grip = PlayerTests.Wall("Button" + i, new Vector3(5.5f, 3.4f, 4 * i), GripType.RIGHT);
				buttons[i].grip.isLocked = true;
				buttons[i].display = buttons[i].grip.gameObject.AddComponent<MeshRenderer>();
				Effect boom = boss.bossExplosion[i] = Add<Effect>("Boom" + i);
				boom.particles = new SubEffectParticle[0];
				boom.nested = new SubEffectNested[0];
			}
			boss.bossButtonOn = new Material(Shader.Find("On"));
			boss.bossButtonOff = new Material(Shader.Find("Off"));
			boss.bossAudio = go.AddComponent<AudioBasket>();
			boss.bossAudio.effects = new AudioEffect[8];
			boss.beltSetups = new GameObject[4];
			// Each of the eight voices gets its own source and a clip. The second test reads
			// effects[6]'s play count as the belt setup's sound.
			for (int i = 0; i < 8; i++)
			{
				AudioEffect voice = boss.bossAudio.effects[i] = Make("Voice" + i, typeof(AudioSource)).AddComponent<AudioEffect>();
				voice.mySource = voice.GetComponent<AudioSource>();
				voice.mySource.clip = new AudioClip("Voice", 1);
			}
			for (int i = 0; i < 4; i++)
			{
				boss.beltSetups[i] = new GameObject("Setup" + i);
				// Each setup holds one collider piece. The tests read only each setup's active
				// flag.
				Make("Piece", typeof(BoxCollider), typeof(ReActivateMe)).transform.parent = boss.beltSetups[i].transform;
			}
			boss.bossHealth = health = Add<BossFightHealth>("Health");
			health.hitPointsDisplay = new[] { new GameObject("Pip0"), new GameObject("Pip1"), new GameObject("Pip2") };
			health.bossHUD = new GameObject("HUD");
			// The HUD starts off, and the first test expects TurnOn to have shown it.
			health.bossHUD.active = false;
			boss.inIntro = true;
			boss.noIntro = new Collider[0];
			boss.graduatedRender = new GraduatedRendering[0];
			boss.patrols = new PatrolScript[0];
			boss.alert = Add<Light>("Alert");
			boss.start = Add<Light>("Lamp");
			// endRejection lies at x 1.6. After a throw, the hero is carried from the show spot
			// toward it, reaching the midpoint at 20 frames.
			boss.endRejection = Spot(new Vector3(1.6f, 0, 0));

			UVUpdate uv = Add<UVUpdate>("UV");
			uv.AllAtOnce = true;
			uv.shiners = new ShineMat[0];
			uv.shineMat = new Material[0];
			uv.uvMaterials = new[] { new UVUpdateMat() };
			uv.uvMaterials[0].mat = new Material(Shader.Find("Belt"));
			belt = PlayerTests.Wall("Belt", new Vector3(1, 0, 0), GripType.LEFT);
			NewConveyerBelt conveyor = belt.gameObject.AddComponent<NewConveyerBelt>();
			conveyor.grip = belt;
			conveyor.gripHold = Spot(Vector3.zero);
			conveyor.dropDistance = 100;
			trigger0 = Trigger(0);
			trigger1 = Trigger(1);
			hideShow = Add<MPHideAndShow>("HideShow");
			hideShow.bossAnim = boss.boss;
			hideShow.bossFight = boss;
			hideShow.showSpotLeft = Spot(new Vector3(3, 10, 0));
			// The right and top throws share one show spot.
			hideShow.showSpotRight = hideShow.showSpotTop = Spot(new Vector3(3, 10, 4));
			if (more != null)
				more();
		});
		// Added after the build, so loads holds only scene numbers broadcast during the fight.
		Messenger<int>.AddListener("loading:begin", loads.Add);
		Host.Frame(dt);
		// The hero is placed on the belt and touches it before TurnOn, so the boss starts with the
		// hero already held.
		hero.Show(new Vector3(1.5f, 0, 0));
		Host.Enter(hero.collider, belt.collider);
		boss.TurnOn();
		Host.Frame(dt);
	}

	static Transform Spot(Vector3 position)
	{
		Transform spot = new GameObject("Spot").transform;
		spot.position = position;
		return spot;
	}

	Collider Trigger(int id)
	{
		RemoteTrigger trigger = Make("Trigger" + id, typeof(BoxCollider)).AddComponent<RemoteTrigger>();
		trigger.id = id;
		trigger.recieverObject = boss;
		return trigger.collider;
	}

	bool Playing(string clip)
	{
		return boss.boss.IsPlaying(clip);
	}

	static bool[] Active(GameObject[] objects)
	{
		// A snapshot of active flags, compared as arrays so that the order of pips and setups is
		// checked too.
		return Array.ConvertAll(objects, o => o.active);
	}

	/// <summary>Trigger 0 and 1 from the belt, then the jump to the button, its grip and the hit.</summary>
	void Hit(BossButton button)
	{
		// Trigger 0 then trigger 1 must bring the boss to FACE before the jump.
		Host.Enter(trigger0, hero.collider);
		Host.Enter(trigger1, hero.collider);
		Assert.Equal(BossFightCity.BossState.FACE, boss.state);
		PlayerTests.Drag(new Vector2(100, 400), new Vector2(180, 480));
		Host.Frames(4, dt);
		// After four frames of the jump, contact with the button grip counts as the hit and starts
		// the Hit clip.
		Host.Enter(hero.collider, button.grip.collider);
		Host.Frame(dt);
		Assert.True(Playing("Hit"));
	}

	[Fact]
	public void ThreeBrokenButtonsBeatTheBossAndTheNextTrigger0LoadsLevel13()
	{
		Scene(null);
		Assert.True(health.bossHUD.active);
		// The pips fill from the last one. After one hit the flags read false, false, true; after
		// two, false, true, true; after three, all true.
		Assert.Equal(new[] { false, false, false }, Active(health.hitPointsDisplay));
		Hit(boss.left);
		Assert.True(boss.left.OFF);
		Assert.Same(boss.bossButtonOff, boss.left.display.sharedMaterial);
		// The first explosion is placed 10 units in front of the broken button's grip.
		PlayerTests.Near(boss.left.grip.myPosition + new Vector3(0, 0, -10), boss.bossExplosion[0].transform.position);
		// Throw_Left is not playing after 19 frames and starts on the 20th, one second after the
		// hit.
		Host.Frames(19, dt);
		Assert.False(Playing("Throw_Left"));
		Host.Frame(dt);
		Assert.True(Playing("Throw_Left"));
		// A grip on the right button while the throw winds up is no hit.
		boss.right.grip.isGrip = true;
		Host.Frames(2, dt);
		Assert.False(boss.right.OFF);
		boss.right.grip.isGrip = false;
		// The throw's animation events.
		hideShow.Hide();
		Assert.True(hero.hidePlayer);
		hideShow.Show();
		PlayerTests.Near(hideShow.showSpotLeft.position, hero.transform.position);
		Assert.True(boss.state == BossFightCity.BossState.REJECTION && Playing("Attack"));
		Assert.Equal(new[] { false, false, true }, Active(health.hitPointsDisplay));
		Host.Frames(20, dt);
		// At 20 frames the hero is halfway between the show spot and endRejection, and BELTS
		// follows 21 frames later.
		PlayerTests.Near((hideShow.showSpotLeft.position + boss.endRejection.position) / 2, hero.transform.position);
		Host.Frames(21, dt);
		Assert.Equal(BossFightCity.BossState.BELTS, boss.state);
		// After each rejection the hero must touch the belt again before the next round.
		Host.Enter(hero.collider, belt.collider);

		Hit(boss.right);
		// After the second hit only setup 1 is active.
		Assert.Equal(new[] { false, true, false, false }, Active(boss.beltSetups));
		RunUntil(() => Playing("Throw_Right"), 30, dt);
		hideShow.Hide();
		hideShow.Show();
		RunUntil(() => boss.state == BossFightCity.BossState.BELTS, 50, dt);
		Host.Enter(hero.collider, belt.collider);
		Assert.Equal(new[] { false, true, true }, Active(health.hitPointsDisplay));
		Hit(boss.top);
		RunUntil(() => Playing("Throw_Top"), 30, dt);
		hideShow.Hide();
		hideShow.Show();
		Assert.Equal(new[] { true, true, true }, Active(health.hitPointsDisplay));
		// The third Show slows time to 0.5, and one frame later it is 0.3, compared to three
		// decimals.
		Assert.Equal(0.5f, Time.timeScale);
		Host.Frame(dt);
		Assert.Equal(0.3f, Time.timeScale, 3);
		Assert.True(Playing("Death") && boss.bossExplosion[1].isAwake && boss.bossExplosion[2].isAwake);
		// The death sequence may take up to 250 frames to return to BELTS.
		RunUntil(() => boss.state == BossFightCity.BossState.BELTS, 250, dt);
		Host.Enter(hero.collider, belt.collider);
		// Beating the boss loads nothing by itself. Only the next trigger 0 from the belt sends
		// scene 13.
		Assert.Empty(loads);
		Host.Enter(trigger0, hero.collider);
		Assert.Equal(new[] { 13 }, loads);
	}

	[Fact]
	public void OnlyThePlayerTriggersAndTrigger0RepeatedInBeltsDoesNothingUntilAFall()
	{
		Scene(null);
		// The stray collider carries no Player tag. Its contacts with both triggers leave the boss
		// in CLIMB.
		Collider stray = Make("Stray", typeof(BoxCollider)).collider;
		Host.Enter(trigger0, stray);
		Host.Enter(trigger1, stray);
		Assert.Equal(BossFightCity.BossState.CLIMB, boss.state);
		Host.Enter(trigger0, hero.collider);
		Assert.Equal(BossFightCity.BossState.BELTS, boss.state);
		// From CLIMB, the hero's trigger 0 moves to BELTS and shows setup 0 alone.
		Assert.Equal(new[] { true, false, false, false }, Active(boss.beltSetups));
		// The belts start 0.5 s on (the belt is held); trigger 0 again while they run: they still
		// stop 0.24 s later, and the setup's sound does not play again.
		RunUntil(() => belt.isLocked, 11, dt);
		Host.Enter(trigger0, hero.collider);
		Host.Frames(5, dt);
		Assert.False(belt.isLocked);
		Assert.Equal(1, boss.bossAudio.effects[6].mySource.plays);

		// The hero jumps off the belt and falls below y -20: the climb starts over.
		PlayerTests.Drag(new Vector2(100, 400), new Vector2(180, 480));
		// The fall off the belt can take up to 200 frames before the climb resets, with the boss
		// laughing and every setup hidden.
		RunUntil(() => boss.state == BossFightCity.BossState.CLIMB, 200, dt);
		Assert.True(Playing("Laugh"));
		Assert.Equal(new[] { false, false, false, false }, Active(boss.beltSetups));
		hero.Show(new Vector3(1.5f, 0, 0));
		Host.Enter(hero.collider, belt.collider);
		Host.Enter(trigger0, hero.collider);
		// After the reset, trigger 0 again shows setup 0 as on the first climb.
		Assert.Equal(new[] { true, false, false, false }, Active(boss.beltSetups));
	}

	[Fact]
	public void BrokenGlassBoostsTheHeroAndLoadsTheNextLevelWhenItsEventEnds()
	{
		BossFightCityBreak glass = null;
		Scene(delegate {
			Add<DebrisMarket>("Debris");
			DebrisBurst burst = Add<DebrisBurst>("Shards");
			burst.burstType = DebrisBurst.BurstType.GLASS;
			burst.burstMeshes = new Transform[0];
			glass = Add<BossFightCityBreak>("Break");
			glass.nextLevel = 14;
			// A "Player" contact with the event's object starts the event.
			glass.myEvent = Make("Event", typeof(BoxCollider)).AddComponent<RomperEvent>();
			glass.myEvent.lifeLength = 1;
			EventTrigger trigger = glass.myEvent.gameObject.AddComponent<EventTrigger>();
			trigger.triggerEvent = glass.myEvent;
			trigger.collideTag = "Player";
			glass.newGlass = Add<MeshRenderer>("New");
			glass.brokenGlass = Add<MeshRenderer>("Broken");
			glass.breakGlassNodes = new[] { Spot(Vector3.zero), Spot(Vector3.up) };
			glass.effect = boss.bossExplosion[0];
			glass.breakGlass = boss.bossAudio.effects[0];
		});
		Host.Enter(glass.myEvent.collider, hero.collider);
		Host.Frames(2, dt);
		Assert.False(glass.newGlass.enabled);
		// Two frames after the glass contact, the hero's upward speed is 33 and time runs at 0.6.
		Assert.Equal(33f, hero.motion.velocity.y, 3);
		Assert.Equal(0.6f, Time.timeScale, 3);
		Assert.Empty(loads);
		// The event lasts 1 s, so the load of scene 14 must arrive within 40 frames.
		RunUntil(() => loads.Count > 0, 40, dt);
		Assert.Equal(new[] { 14 }, loads);
	}
}
