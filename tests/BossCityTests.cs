using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J26 boss fight: city.</summary>
public class BossCityTests : Game
{
	const float dt = 0.05f;
	NinjaController hero;
	BossFightCity boss;
	BossFightHealth health;
	MPHideAndShow hideShow;
	Collider trigger0, trigger1;
	Gripable belt;
	UVUpdateMat beltUV;
	List<int> loads = new List<int>();

	/// <summary>The city boss scene (`more` adds to it), after one frame, with the hero on the belt.</summary>
	void Scene(Action more)
	{
		Host.Build(delegate {
			hero = PlayerTests.BuildPlayerSet(3, true);
			BuildFader();
			SoundTrack music = Add<SoundTrack>("Music");
			music.playOnAwake = true;
			music.loops = new[] { new StartLoop(), new StartLoop() };
			music.loops[0].loop = music.loops[1].loop = new AudioClip("Loop", 8);
			GameObject go = new GameObject("Boss");
			boss = go.AddComponent<BossFightCity>();
			boss.boss = go.AddComponent<Animation>();
			foreach (string clip in new[] { "Still", "Idle", "Attack", "Hit", "Laugh", "Sweat", "Throw_Left", "Throw_Right", "Throw_Top", "Death" })
				boss.boss.AddClip(new AnimationClip(clip, 1, clip.Length < 5 ? WrapMode.Loop : WrapMode.Once));
			boss.bossIdle = new RandomAnimation();
			boss.bossIdle.clips = new[] { new AnimationClip("Sweat", 1, WrapMode.Once) };
			BossButton[] buttons = new BossButton[3];
			boss.bossExplosion = new Effect[3];
			for (int i = 0; i < 3; i++)
			{
				buttons[i] = new BossButton();
				buttons[i].grip = PlayerTests.Wall("Button" + i, new Vector3(5.5f, 3.4f, 4 * i), GripType.RIGHT);
				buttons[i].grip.isLocked = true;
				buttons[i].display = buttons[i].grip.gameObject.AddComponent<MeshRenderer>();
				boss.bossExplosion[i] = Boom("Boom" + i);
			}
			boss.left = buttons[0];
			boss.right = buttons[1];
			boss.top = buttons[2];
			boss.bossButtonOn = new Material(Shader.Find("On"));
			boss.bossButtonOff = new Material(Shader.Find("Off"));
			boss.bossAudio = go.AddComponent<AudioBasket>();
			boss.bossAudio.effects = new AudioEffect[8];
			for (int i = 0; i < 8; i++)
				boss.bossAudio.effects[i] = Sound("Voice" + i);
			boss.beltSetups = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				boss.beltSetups[i] = new GameObject("Setup" + i);
				Make("Piece" + i, typeof(BoxCollider), typeof(ReActivateMe)).transform.parent = boss.beltSetups[i].transform;
			}
			boss.bossHealth = health = Add<BossFightHealth>("Health");
			health.hitPointsDisplay = new[] { new GameObject("Pip0"), new GameObject("Pip1"), new GameObject("Pip2") };
			health.bossHUD = new GameObject("HUD");
			health.bossHUD.active = false;
			boss.inIntro = true;
			boss.noIntro = new Collider[0];
			boss.graduatedRender = new GraduatedRendering[0];
			boss.patrols = new PatrolScript[0];
			boss.alert = Add<Light>("Alert");
			boss.start = Add<Light>("Lamp");
			boss.endRejection = Spot(new Vector3(1.6f, 0, 0));

			UVUpdate uv = Add<UVUpdate>("UV");
			uv.AllAtOnce = true;
			uv.shiners = new ShineMat[0];
			uv.shineMat = new Material[0];
			uv.uvMaterials = new[] { beltUV = new UVUpdateMat() };
			beltUV.mat = new Material(Shader.Find("Belt"));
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
			hideShow.showSpotRight = Spot(new Vector3(3, 10, 4));
			hideShow.showSpotTop = Spot(new Vector3(3, 10, 8));
			if (more != null)
				more();
		});
		Messenger<int>.AddListener("loading:begin", loads.Add);
		Host.Frame(dt);
		hero.Show(new Vector3(1.5f, 0, 0));
		Host.Enter(hero.collider, belt.collider);
		boss.TurnOn();
		Host.Frame(dt);
	}

	static Effect Boom(string name)
	{
		Effect boom = Add<Effect>(name);
		boom.particles = new SubEffectParticle[0];
		boom.nested = new SubEffectNested[0];
		boom.lifeLength = 0.5f;
		return boom;
	}

	static AudioEffect Sound(string name)
	{
		AudioEffect sound = Make(name, typeof(AudioSource)).AddComponent<AudioEffect>();
		sound.mySource = sound.GetComponent<AudioSource>();
		sound.mySource.clip = new AudioClip(name, 1);
		return sound;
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
		return Array.ConvertAll(objects, o => o.active);
	}

	/// <summary>Trigger 0 and 1 from the belt, the jump to the button, its grip and the hit.</summary>
	void Hit(BossButton button)
	{
		Host.Enter(trigger0, hero.collider);
		Host.Enter(trigger1, hero.collider);
		Assert.Equal(BossFightCity.BossState.FACE, boss.state);
		PlayerTests.Drag(new Vector2(100, 400), new Vector2(180, 480));
		Host.Frames(4, dt);
		Host.Enter(hero.collider, button.grip.collider);
		Host.Frame(dt);
		Assert.True(Playing("Hit"));
	}

	/// <summary>The throw's animation events, Hide then Show; the rejection; the hero back on the belt.</summary>
	void Thrown(string clip)
	{
		RunUntil(() => Playing(clip), 30, dt);
		hideShow.Hide();
		Assert.True(hero.hidePlayer);
		hideShow.Show();
		RunUntil(() => boss.state == BossFightCity.BossState.BELTS, 250, dt);
		Host.Enter(hero.collider, belt.collider);
	}

	[Fact]
	public void ThreeBrokenButtonsBeatTheBossAndTheNextTrigger0LoadsLevel13()
	{
		Scene(null);
		Assert.True(health.bossHUD.active);
		Assert.Equal(new[] { false, false, false }, Active(health.hitPointsDisplay));
		Host.Enter(trigger0, hero.collider);
		Assert.Equal(BossFightCity.BossState.BELTS, boss.state);
		Assert.Equal(4f, boss.scrolling.heightOffsetUp);
		Assert.Equal(new[] { true, false, false, false }, Active(boss.beltSetups));
		// 0.5 s on, with the belt held, the belts run for 0.24 s, then stop.
		RunUntil(() => belt.isLocked, 11, dt);
		Assert.Equal(new Vector3(0, 0, 25), belt.GetComponent<NewConveyerBelt>().move);
		Assert.Equal(6.25f, beltUV.timeScale);
		Host.Frames(5, dt);
		Assert.False(belt.isLocked);

		Hit(boss.left);
		Assert.True(boss.left.OFF);
		Assert.Same(boss.bossButtonOff, boss.left.display.sharedMaterial);
		PlayerTests.Near(boss.left.grip.myPosition + new Vector3(0, 0, -10), boss.bossExplosion[0].transform.position);
		Host.Frames(19, dt);
		Assert.False(Playing("Throw_Left"));
		Host.Frame(dt);
		Assert.True(Playing("Throw_Left"));
		// A grip on the right button while the throw winds up is no hit.
		boss.right.grip.isGrip = true;
		Host.Frames(2, dt);
		Assert.False(boss.right.OFF);
		Assert.Same(boss.bossButtonOn, boss.right.display.sharedMaterial);
		boss.right.grip.isGrip = false;
		hideShow.Hide();
		hideShow.Show();
		PlayerTests.Near(hideShow.showSpotLeft.position, hero.transform.position);
		Assert.Equal(BossFightCity.BossState.REJECTION, boss.state);
		Assert.True(Playing("Attack"));
		Assert.Equal(1, health.hitPoints);
		Assert.Equal(new[] { false, false, true }, Active(health.hitPointsDisplay));
		Assert.False(hero.isGrip || boss.left.grip.isGrip);
		Host.Frames(20, dt);
		PlayerTests.Near((hideShow.showSpotLeft.position + boss.endRejection.position) / 2, hero.transform.position);
		Assert.Equal(25f, boss.scrolling.yCapTop, 1);
		Host.Frames(21, dt);
		Assert.Equal(BossFightCity.BossState.BELTS, boss.state);
		PlayerTests.Near(boss.endRejection.position, hero.transform.position);
		Host.Enter(hero.collider, belt.collider);

		Hit(boss.right);
		Assert.Equal(new[] { false, true, false, false }, Active(boss.beltSetups));
		Thrown("Throw_Right");
		Assert.True(boss.right.OFF);
		Assert.Equal(new[] { false, true, true }, Active(health.hitPointsDisplay));

		Hit(boss.top);
		RunUntil(() => Playing("Throw_Top"), 30, dt);
		hideShow.Hide();
		hideShow.Show();
		Assert.Equal(-1, health.hitPoints);
		Assert.Equal(new[] { true, true, true }, Active(health.hitPointsDisplay));
		Assert.Equal(0.5f, Time.timeScale);
		Host.Frame(dt);
		Assert.Equal(0.3f, Time.timeScale, 3);
		Assert.True(Playing("Death") && boss.bossExplosion[1].isAwake && boss.bossExplosion[2].isAwake);
		RunUntil(() => boss.state == BossFightCity.BossState.BELTS, 250, dt);
		Host.Enter(hero.collider, belt.collider);
		Assert.Empty(loads);
		Host.Enter(trigger0, hero.collider);
		Assert.Equal(new[] { 13 }, loads);
	}

	[Fact]
	public void OnlyThePlayerTriggersAndTrigger0RepeatedInBeltsDoesNothing()
	{
		Scene(null);
		Collider stray = Make("Stray", typeof(BoxCollider)).collider;
		Host.Enter(trigger0, stray);
		Host.Enter(trigger1, stray);
		Assert.Equal(BossFightCity.BossState.CLIMB, boss.state);
		Assert.Equal(5f, boss.scrolling.heightOffsetUp);
		AudioSource voice = boss.bossAudio.effects[6].mySource;
		Host.Enter(trigger0, hero.collider);
		Assert.Equal(1, voice.plays);
		RunUntil(() => belt.isLocked, 11, dt);
		// Again while the belts run: they still stop after 0.24 s, and no setup sound plays.
		Host.Enter(trigger0, hero.collider);
		Host.Frames(5, dt);
		Assert.False(belt.isLocked);
		Assert.Equal(1, voice.plays);
	}

	[Fact]
	public void AHitOnABrokenButtonCountsNothingAndAFallRestartsTheClimb()
	{
		Scene(null);
		Hit(boss.left);
		Thrown("Throw_Left");
		Hit(boss.left);
		Thrown("Throw_Left");
		Assert.Equal(1, health.hitPoints);
		Assert.False(boss.right.OFF || boss.top.OFF);

		// The hero jumps off the belt and falls below y -20.
		Host.Enter(trigger0, hero.collider);
		PlayerTests.Drag(new Vector2(100, 400), new Vector2(180, 480));
		RunUntil(() => boss.state == BossFightCity.BossState.CLIMB, 200, dt);
		Assert.True(Playing("Laugh"));
		Assert.Equal(0f, boss.scrolling.heightOffsetUp);
		Assert.Equal(new[] { false, false, false, false }, Active(boss.beltSetups));
		Assert.False(belt.isLocked);
		hero.Show(new Vector3(1.5f, 0, 0));
		Host.Enter(hero.collider, belt.collider);
		Host.Enter(trigger0, hero.collider);
		Assert.Equal(BossFightCity.BossState.BELTS, boss.state);
		Assert.Equal(new[] { false, true, false, false }, Active(boss.beltSetups));
	}

	/// <summary>A glass break whose event a "Player" contact on its trigger starts.</summary>
	static BossFightCityBreak Break(string name, int nextLevel, bool blockLoad)
	{
		BossFightCityBreak glass = Add<BossFightCityBreak>(name);
		glass.nextLevel = nextLevel;
		glass.blockLoad = blockLoad;
		// The event's object is also the trigger.
		glass.myEvent = Make(name + "Event", typeof(BoxCollider)).AddComponent<RomperEvent>();
		glass.myEvent.lifeLength = 1;
		EventTrigger trigger = glass.myEvent.gameObject.AddComponent<EventTrigger>();
		trigger.triggerEvent = glass.myEvent;
		trigger.collideTag = "Player";
		glass.newGlass = Add<MeshRenderer>(name + "New");
		glass.brokenGlass = Add<MeshRenderer>(name + "Broken");
		glass.brokenGlass.enabled = false;
		glass.breakGlassNodes = new[] { Spot(Vector3.zero), Spot(new Vector3(0, 2, 0)) };
		glass.effect = Boom(name + "Boom");
		glass.breakGlass = Sound(name + "Sound");
		return glass;
	}

	[Fact]
	public void BrokenGlassBoostsTheHeroAndLoadsTheNextLevelWhenItsEventEnds()
	{
		BossFightCityBreak held = null, glass = null;
		Scene(delegate {
			Add<DebrisMarket>("Debris");
			DebrisBurst burst = Add<DebrisBurst>("Shards");
			burst.burstType = DebrisBurst.BurstType.GLASS;
			burst.burstMeshes = new Transform[0];
			burst.isAwake = false;
			held = Break("Held", 12, true);
			glass = Break("Glass", 14, false);
		});
		// With blockLoad, the event's end loads nothing and turns the camera back down.
		Host.Enter(held.myEvent.collider, hero.collider);
		Host.Frames(2, dt);
		Assert.True(!held.newGlass.enabled && held.brokenGlass.enabled);
		Assert.Equal(33f, hero.motion.velocity.y, 3);
		Assert.Equal(1f, Time.timeScale);
		Host.Frames(20, dt);
		Assert.Empty(loads);
		Assert.Equal(new Vector3(350, 0, 0), boss.scrolling.goalEulers);

		Host.Enter(glass.myEvent.collider, hero.collider);
		Host.Frames(2, dt);
		Assert.True(glass.brokenGlass.enabled);
		Assert.Equal(0.6f, Time.timeScale, 3);
		Assert.Empty(loads);
		RunUntil(() => loads.Count > 0, 40, dt);
		Assert.Equal(new[] { 14 }, loads);
	}
}
