/*
 * Tests timed RomperEvents and the pieces they drive: an EventTrigger that starts an event on a
 * Player-tagged collider, a MoveEvent that moves an object over the event's life, chaining to a
 * follow-up event, repeatable runs, a BossIntro animation, light stealing and a BackgroundTrigger.
 * Scene builds the shared intro/outro set, subscribes to "pause" and runs one 0.3 s frame. The
 * tests then step time in 0.3 s frames and assert on life, positions, awake flags and the recorded
 * pauses. The other tests build their own scenes, each with a CentralUpdate loop.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J23 scripted events and cutscenes.</summary>
public class EventTests : Game
{
	RomperEvent intro, outro;
	GameObject banner;
	Transform comet;
	BoxCollider door, hero;
	/// <summary>
	/// Every value sent on "pause", in order; each test gets its own instance and list.
	/// </summary>
	List<bool> pauses = new List<bool>();

	void Scene()
	{
		Host.Build(delegate {
			intro = Add<RomperEvent>("Intro");
			outro = Add<RomperEvent>("Outro");
			outro.lifeLength = 0.5f;
			banner = new GameObject("Banner");
			banner.active = false;
			intro.lifeLength = 1;
			intro.lockMainPlayer = true;
			intro.activate = new[] { banner };
			intro.triggerWhenDone = outro;
			// With a life of 1, the outro starts once the intro's remaining life drops below 0.3
			// s. In 0.3 s frames that life goes 0.7, 0.4, then 0.1, so the outro wakes on the
			// third frame.
			intro.triggerTimePercent = 0.3f;
			MoveEvent mover = Add<MoveEvent>("Mover");
			mover.myEvent = intro;
			comet = new GameObject("Comet").transform;
			mover.moveMe = comet;
			mover.start = new GameObject("A").transform;
			mover.stop = new GameObject("B").transform;
			mover.stop.position = new Vector3(10, 0, 0);
			// The asserted comet x values of 3.75, 7.5 and 10 after 0.3, 0.6 and 0.9 s fit a move
			// from 0 to 10 while life runs from 1 down to 0.2: 0.3 / 0.8 × 10 = 3.75.
			mover.stopMovePercent = 0.2f;
			EventTrigger trigger = Add<EventTrigger>("Door");
			trigger.transform.position = new Vector3(3, 4, 0);
			trigger.triggerEvent = intro;
			trigger.collideTag = "Player";
			// The door's collider carries no tag, which lets the BackgroundTrigger test use it as
			// a non-player collider.
			door = trigger.gameObject.AddComponent<BoxCollider>();
			hero = Add<BoxCollider>("Hero");
			hero.tag = "Player";
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
		});
		Messenger<bool>.AddListener("pause", delegate(bool p) { pauses.Add(p); });
		Host.Frame(0.3f);
	}

	[Fact]
	public void ADoorStartsTheIntroWhichMovesTheCometAndChainsTheOutro()
	{
		Scene();
		Host.Enter(door, hero);
		// On entry the intro is moved to the trigger's position, (3, 4, 0).
		Assert.Equal(new Vector3(3, 4, 0), intro.transform.position);
		Assert.True(intro.isAwake);

		Host.Frame(0.3f);
		Assert.Equal(new[] { true }, pauses);
		Assert.True(banner.active);
		Assert.Equal(0.7f, intro.life.current, 3);
		Assert.Equal(3.75f, comet.position.x, 3);
		Host.Frame(0.3f);
		Assert.Equal(7.5f, comet.position.x, 3);
		Assert.False(outro.isAwake);

		// Below 30 % of its life the intro spawns the outro where it was triggered.
		Host.Frame(0.3f);
		Assert.True(outro.isAwake);
		Assert.Equal(new Vector3(3, 4, 0), outro.transform.position);
		Assert.Equal(0.2f, outro.life.current, 3);
		Assert.Equal(10, comet.position.x, 3);

		Host.Frame(0.3f);
		// By the end of both events, two false values have followed the single true.
		Assert.Equal(new[] { true, false, false }, pauses);
		Assert.False(intro.isAwake);
		Assert.False(outro.isAwake);
		Assert.Equal(1, Time.timeScale);

		// A spent event that is not repeatable does not run again.
		Host.Enter(door, hero);
		Host.Frame(0.3f);
		Assert.False(intro.isAwake);
		// The second entry sent no further pause.
		Assert.Equal(3, pauses.Count);
	}

	[Fact]
	public void OnlyTheTaggedColliderTriggersAndAKilledEventStillChains()
	{
		Scene();
		// Crate has no Player tag, so the door's collideTag rejects it.
		BoxCollider crate = Add<BoxCollider>("Crate");
		Host.Enter(door, crate);
		Host.Frame(0.3f);
		Assert.False(intro.isAwake);
		Assert.Empty(pauses);

		// Killed before its trigger time, an event still hands on to the next.
		Host.Enter(door, hero);
		Host.Frame(0.3f);
		// Killed at 0.7 s of remaining life, still above the 0.3 s trigger point.
		intro.Kill();
		Assert.True(outro.isAwake);
	}

	[Fact]
	public void ARepeatableEventChainsItsFollowUpOnEveryRun()
	{
		Scene();
		intro.repeatable = outro.repeatable = true;
		for (int run = 0; run < 2; run++)
		{
			// Each run starts the intro directly; three 0.3 s frames bring its life below 0.3, and
			// two more outlast both the intro and the 0.5 s outro.
			intro.SpawnInSpace(Vector3.zero);
			Host.Frames(3, 0.3f);
			Assert.True(outro.isAwake);
			Host.Frames(2, 0.3f);
			Assert.False(intro.isAwake || outro.isAwake);
		}
	}

	[Fact]
	public void ABossIntroPlaysItsIntroAnimationOnEveryRun()
	{
		RomperEvent show = null;
		Animation boss = null;
		Host.Build(delegate {
			Make("Cam", typeof(Camera), typeof(ActionCameraDummy));
			show = Add<RomperEvent>("Show");
			show.lifeLength = 3;
			show.repeatable = true;
			BossIntro intro = Add<BossIntro>("BossIntro");
			intro.myEvent = show;
			intro.left = intro.center = intro.right = intro.transform;
			intro.whiteBG = new GameObject("White").transform;
			intro.blackBG = new GameObject("Black").transform;
			boss = intro.gameObject.AddComponent<Animation>();
			AnimationClip roar = new AnimationClip("Roar", 1, WrapMode.Loop);
			boss.AddClip(roar);
			intro.introAnimations = new[] { new TriggerAnimation { clip = roar, animation = boss } };
			intro.introAudio = new AudioEffect[0];
			intro.bossObjects = new GameObject[0];
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
		});
		Host.Frame(0.1f);
		for (int run = 0; run < 2; run++)
		{
			show.SpawnInSpace(Vector3.zero);
			// 31 frames of 0.1 s is 3.1 s, just past the show's life of 3.
			Host.Frames(31, 0.1f);
			Assert.True(boss.IsPlaying("Roar"));
			// Stopping the clip means the next run's assert proves the animation was started
			// again.
			boss.Stop();
		}
	}

	[Fact]
	public void ALightStealingEventGivesTheSceneLightBackAfterEachRun()
	{
		RomperEvent flash = null;
		Light sceneLight = null;
		Host.Build(delegate {
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
			Add<TintGroupManager>("Tints");
			sceneLight = Add<Light>("SceneLight");
			sceneLight.intensity = 0.8f;
			sceneLight.transform.parent = Add<CameraScrolling>("Follow").transform;
			flash = Add<RomperEvent>("Flash");
			flash.lifeLength = 1;
			flash.repeatable = true;
			flash.doesStealLight = true;
			flash.effectLight = flash.gameObject.AddComponent<Light>();
		});
		Host.Frame(0.3f);
		for (int run = 0; run < 2; run++)
		{
			flash.SpawnInSpace(Vector3.zero);
			Assert.False(sceneLight.enabled);
			// Five 0.3 s frames, 1.5 s, outlast the flash's life of 1.
			Host.Frames(5, 0.3f);
			Assert.False(flash.isAwake);
			Assert.True(sceneLight.enabled);
			// The intensity is back to exactly its 0.8, not only re-enabled.
			Assert.Equal(0.8f, sceneLight.intensity);
		}
	}

	[Fact]
	public void ABackgroundTriggerPlaysOnceAndOnlyForThePlayer()
	{
		Scene();
		BackgroundTrigger background = null;
		Animation anim = null;
		Host.Build(delegate {
			background = Add<BackgroundTrigger>("Background");
			background.transform.position = new Vector3(1, 2, 0);
			anim = background.gameObject.AddComponent<Animation>();
			anim.AddClip(new AnimationClip("Idle", 1, WrapMode.Loop));
			background.clip = new AnimationClip("Crumble", 1, WrapMode.Once);
			anim.AddClip(background.clip);
			background.anim = anim;
			background.romperEvent = outro;
			background.gameObject.AddComponent<BoxCollider>();
		});
		Host.Frame(0.3f);
		// The door's collider is untagged, so nothing plays.
		Host.Enter(background.collider, door);
		Assert.False(anim.isPlaying);
		Host.Enter(background.collider, hero);
		Assert.True(anim.IsPlaying("Crumble"));
		// The outro is spawned at the background's position, (1, 2, 0).
		Assert.Equal(new Vector3(1, 2, 0), outro.transform.position);
		// 0.6 s outlasts the outro's 0.5 s life.
		Host.Frames(2, 0.3f);
		Assert.False(outro.isAwake);
		// A second entry by the player does not start the outro again.
		Host.Enter(background.collider, hero);
		Assert.False(outro.isAwake);
	}
}
