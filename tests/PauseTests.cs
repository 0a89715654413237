/*
 * Tests for a central update loop, its pause and its level-load handling. Each test builds a scene
 * through Host, runs frames of fixed dt and checks how far rotors have turned, which Messenger
 * events fired and whether the loop reports itself paused. BuildPause assembles the pause set on
 * an existing loop, and Listen records the "pause", "pauseMenu" and "centralUpdate" messages into
 * the shared events and ticks lists. Rotors turn at 1 radian per second, so each angle the tests
 * expect is summed dt: 30 frames of 0.05 s give 1.5.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J02 central update loop and pause.</summary>
public class PauseTests : Game
{
	CentralUpdate loop;
	Camera cam;
	GameObject pauseBtn;
	PauseSlider slider;
	GameObject pauseRoot;
	AudioSource activate;
	List<string> events = new List<string>();
	List<float> ticks = new List<float>();

	/// <summary>The turn about X, in radians, that RotateOnXLocal has given the object.</summary>
	static float Turned(Component c)
	{
		Quaternion q = c.transform.localRotation;
		// A turn of θ about X has q.x = sin(θ/2) and q.w = cos(θ/2), so Atan2 gives θ/2 and
		// doubling recovers θ. Example: θ = 1.5 gives Atan2(sin 0.75, cos 0.75) = 0.75, doubled to
		// 1.5.
		return 2 * (float)Math.Atan2(q.x, q.w);
	}

	static RotateOnXLocal Rotor(string name, UpdateType type, UpdateLayer layer)
	{
		RotateOnXLocal rotor = Add<RotateOnXLocal>(name);
		// At speed 1 the angle in radians equals the seconds of dt the rotor was given.
		rotor.rotationSpeed = 1;
		rotor.updateType = type;
		rotor.updateLayer = layer;
		return rotor;
	}

	/// <summary>The pause set of jobs.md: the loop with tints and menu audio, the pause button and the slider with its menu.</summary>
	void BuildPause()
	{
		pauseBtn = Button("PauseBtn", new Vector3(0, 0, 10));
		cam = MenuInput(true);
		pauseBtn.transform.parent = cam.transform;
		// BuildPause needs a CentralUpdate already in the scene. With none, the cast yields null
		// and the next line throws.
		loop = UnityEngine.Object.FindObjectOfType(typeof(CentralUpdate)) as CentralUpdate;
		loop.gameObject.AddComponent<TintGroupManager>();
		MenuAudio audio = loop.gameObject.AddComponent<MenuAudio>();
		audio.tap = loop.gameObject.AddComponent<AudioSource>();
		// The activate source is kept and given a clip so tests can count its plays each time the
		// pause toggles.
		activate = audio.activate = loop.gameObject.AddComponent<AudioSource>();
		activate.clip = new AudioClip("activate", 1);
		audio.fail = loop.gameObject.AddComponent<AudioSource>();
		pauseRoot = new GameObject("PauseRoot");
		// The menu root starts hidden; an open pause menu is detected by it becoming active.
		pauseRoot.active = false;
		PauseMenuBasic menu = Add<PauseMenuBasic>("Menu");
		menu.rootObject = pauseRoot;
		slider = Add<PauseSlider>("Slider");
		slider.menu = menu;
		// The slider sits on the UI layer. The UI spinner in the first test shows that this layer
		// keeps updating while the game layer is paused.
		slider.updateLayer = UpdateLayer.UI;
		pauseBtn.AddComponent<PauseButton>().pauseSlider = slider;
	}

	void Listen()
	{
		// Listen is called after Host.Build, so the lists hold only messages from the frames run
		// afterwards.
		Messenger<bool>.AddListener("pause", delegate(bool p) { events.Add("pause " + p); });
		Messenger<bool, bool>.AddListener("pauseMenu", delegate(bool on, bool block) { events.Add("pauseMenu " + on + " " + block); });
		Messenger<float>.AddListener("centralUpdate", delegate(float dt) { ticks.Add(dt); });
	}

	[Fact]
	public void PauseButtonStopsTheGameLayerAndTheUiGoesOn()
	{
		RotateOnXLocal rotor = null, spinner = null;
		Host.Build(delegate {
			BuildPause();
			rotor = Rotor("Rotor", UpdateType.CONSTANT, UpdateLayer.GAME);
			spinner = Rotor("Spinner", UpdateType.CONSTANT, UpdateLayer.UI);
		});
		Listen();
		Host.Frames(30, 0.05f);
		Assert.Equal(1.5f, Turned(rotor), 3);
		Assert.Equal(30, ticks.Count);

		Tap(cam, pauseBtn.transform);
		Assert.True(Logged("SwitchPauseMenu ") && Logged("inPauseState") && Logged("ShowPauseMenu"));
		Assert.True(pauseRoot.active);
		Assert.True(loop.IsPaused());
		// Pausing sends "pause" first and then "pauseMenu", with the block flag false.
		Assert.Equal(new[] { "pause True", "pauseMenu True False" }, events);
		Assert.Equal(1, activate.plays);
		float rotorAt = Turned(rotor), spinnerAt = Turned(spinner);
		int ticked = ticks.Count;
		Host.Frames(2, 0.05f);
		Assert.Equal(rotorAt, Turned(rotor));
		// Two paused frames of 0.05 s still turn the UI spinner by 0.1.
		Assert.Equal(spinnerAt + 0.1f, Turned(spinner), 3);
		Assert.Equal(ticked, ticks.Count);

		Tap(cam, pauseBtn.transform);
		Assert.False(pauseRoot.active);
		Assert.False(loop.IsPaused());
		Assert.Equal(new[] { "pause True", "pauseMenu True False", "pause False", "pauseMenu False False" }, events);
		Assert.Equal(2, activate.plays);
		Host.Frame(0.05f);
		Assert.Equal(rotorAt + 0.1f, Turned(rotor), 3);
		// The first tick after resuming carries the plain 0.05 dt.
		Assert.Equal(0.05f, ticks[ticks.Count - 1], 5);
	}

	[Fact]
	public void EachPassRunsAtItsOwnRateAndSleepersWakeOnTheSlowPass()
	{
		RotateOnXLocal slow = null, sleeper = null, constant = null, late = null, fixedStep = null;
		Host.Build(delegate {
			loop = Add<CentralUpdate>("Loop");
			loop.zeroFrameStart = 2;
			loop.gameScale = 0.5f;
			loop.gameObject.AddComponent<TintGroupManager>();
			slow = Rotor("Slow", UpdateType.SLOW, UpdateLayer.GAME);
			sleeper = Rotor("Sleeper", UpdateType.CONSTANT, UpdateLayer.GAME);
			sleeper.isAwake = false;
			constant = Rotor("Constant", UpdateType.CONSTANT, UpdateLayer.GAME);
			late = Rotor("Late", UpdateType.LATE, UpdateLayer.GAME);
			fixedStep = Rotor("Fixed", UpdateType.FIXED, UpdateLayer.GAME);
		});
		Listen();
		Host.Frames(9, 0.05f);
		// Two zero-dt start frames; the slow pass has not come round for index 0, and index 1 sleeps.
		Assert.Equal(0, Turned(slow));
		Assert.Equal(0, Turned(sleeper));
		// Seven frames with dt after the two zero-dt start frames: 7 × 0.05 = 0.35.
		Assert.Equal(0.35f, Turned(constant), 3);
		Assert.Equal(0.45f, Turned(late), 3);
		Assert.Equal(0.18f, Turned(fixedStep), 3);
		// "centralUpdate" listeners get dt times gameScale; the roster gets it unscaled.
		Assert.Equal(new float[] { 0, 0, 0.025f, 0.025f }, ticks.GetRange(0, 4).ToArray());
		Assert.True(sleeper.isAwake);

		Host.Frames(13, 0.05f);
		// Frames 10 and 20 give the slow updater ten frames' dt each; the sleeper runs from frame 10.
		Assert.Equal(1.0f, Turned(slow), 3);
		// The sleeper runs in frames 10 through 22, which is 13 × 0.05 = 0.65.
		Assert.Equal(0.65f, Turned(sleeper), 3);
		Assert.Equal(1.0f, Turned(constant), 3);
	}

	[Fact]
	public void SlowMotionBlocksThePauseMenuAndScalesAboveOneAreReset()
	{
		RotateOnXLocal rotor = null;
		RomperEvent slowMo = null;
		GameObject pauseGame = null;
		Host.Build(delegate {
			pauseGame = Button("PauseGameBtn", new Vector3(3, 0, 10));
			pauseGame.AddComponent<PauseGame>();
			BuildPause();
			rotor = Rotor("Rotor", UpdateType.CONSTANT, UpdateLayer.GAME);
			slowMo = Add<RomperEvent>("SlowMo");
			slowMo.lifeLength = 1;
			slowMo.doesSlowMo = true;
			slowMo.blockPause = true;
			slowMo.playOnAwake = true;
		});
		Listen();
		Host.Frames(20, 0.05f);
		Assert.Equal(0.45f, Time.timeScale, 5);
		Assert.Equal(0.45f, loop.GetTimeScaled(), 5);
		Assert.True(loop.blockPause);
		float at = Turned(rotor);
		Host.Frame(0.05f);
		// Slow motion scales the game layer by 0.45, so one 0.05 s frame turns 0.0225.
		Assert.Equal(at + 0.0225f, Turned(rotor), 4);

		// While an event blocks the pause, the slider shuts the menu the button opened.
		Tap(cam, pauseBtn.transform);
		// The button's pause and the slider's immediate close both reach the listeners, one pair
		// after the other.
		Assert.Equal(new[] { "pause True", "pauseMenu True False", "pause False", "pauseMenu False False" }, events);
		Assert.False(pauseRoot.active);
		Assert.False(loop.IsPaused());

		RunUntil(() => !loop.blockPause, 60, 0.05f);
		Assert.Equal(1, Time.timeScale);
		// A time scale above one is pushed back to one on the next frame.
		Time.timeScale = 2;
		Host.Frame(0.05f);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, loop.GetTimeScaled());

		// PauseGame flips the pause without the menu.
		Tap(cam, pauseGame.transform);
		Assert.True(Logged("PauseActivate"));
		Assert.True(loop.IsPaused());
		Assert.False(pauseRoot.active);
		Tap(cam, pauseGame.transform);
		Assert.False(loop.IsPaused());

		// A level load pauses the loop and switches it off.
		Messenger<int>.Invoke("loading:destroy", 3);
		Assert.True(loop.IsPaused());
		Assert.False(loop.enabled);
		at = Turned(rotor);
		// With the loop disabled, two frames leave the rotor where it was.
		Host.Frames(2, 0.05f);
		Assert.Equal(at, Turned(rotor));
		// A loop that outlives the load is switched back on when it completes.
		Messenger.Invoke("loading:complete");
		Assert.True(loop.enabled);
	}
}
