/*
 * Tests for the tutorial event: the pop-up that pauses the game, the owl that moves to the panel
 * and back, the camera swap and skipping the tutorial on a revisit. Scene builds the tutorial, its
 * repeatable event of 2 s, the pop-up, the owl and the cameras, then listens for pause and runs a
 * 0.3 s frame. Tests pick a tutorial through the static Tutorial.index before spawning the event,
 * so the index must be set first.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J24 tutorial.</summary>
public class TutorialTests : Game
{
	RomperEvent tutEvent;
	Camera tutCam, mainCam, uiCam;
	MenuTutorial popup;
	OwlTraining owl;
	Transform owlHome;
	/// <summary>
	/// Each pause message value, in the order it arrives.
	/// </summary>
	List<bool> pauses = new List<bool>();

	void Scene()
	{
		Host.Build(delegate {
			Add<TintGroupManager>("Tints");
			mainCam = Add<Camera>("MainCam");
			mainCam.gameObject.AddComponent<ActionCameraDummy>();
			Add<EffectMarket>("Effects");
			Add<AudioMarket>("Audio");
			tutEvent = Add<RomperEvent>("TutEvent");
			tutEvent.lifeLength = 2;
			tutEvent.repeatable = true;
			tutCam = Add<Camera>("TutCam");
			tutCam.enabled = false;
			Tutorial tutor = Add<Tutorial>("Tutor");
			tutor.myEvent = tutEvent;
			tutor.tutorialCamera = tutCam;

			popup = Button("Popup", new Vector3(0, 0, 10)).AddComponent<MenuTutorial>();
			popup.confirm = popup.GetComponent<UserInterfaceTouch>();
			popup.confirmAction = popup.gameObject.AddComponent<MenuActionTutorial>();
			popup.hide = new GameObject("Hide").transform;
			popup.hide.position = new Vector3(0, -20, 10);
			popup.show = new GameObject("Show").transform;
			popup.show.position = new Vector3(0, 0, 10);
			// Entries are split by "/" and each is split by "#" into title and body; the first
			// entry is never shown, so index 0 shows "Jump" and index 1 shows "Wall".
			popup.tutorialText = new TextAsset("x/Jump#Tap to jump/Wall#Slide down walls/Boss#Hit the glow");
			popup.title = Add<TextMesh>("Title");
			popup.bodyText = Add<TextMesh>("Body");
			popup.owlParent = new GameObject("OwlParent").transform;
			popup.owlParent.position = new Vector3(4, 4, 0);
			tutor.menuTutorial = popup;

			owlHome = new GameObject("OwlHome").transform;
			owl = Add<OwlTraining>("Owl");
			owl.transform.parent = owlHome;
			// The owl's home pose is local (1, 1) under owlHome; the tests check it leaves this
			// pose and comes back.
			owl.transform.localPosition = new Vector3(1, 1, 0);
			owl.patrol = owl.gameObject.AddComponent<PatrolScript>();
			owl.patrol.manualOff = true;
			owl.patrol.data = new PatrolScriptPrimitive();
			owl.patrol.patrolPoints = new[] { owlHome };
			owl.owlnimation = owl.gameObject.AddComponent<Animation>();
			owl.flap = new AnimationClip("flap", 1, WrapMode.Loop);
			owl.owlnimation.AddClip(owl.flap);
			owl.pose = new RandomAnimation();
			owl.pose.clips = new[] { new AnimationClip("pose", 1, WrapMode.Once) };
			owl.owlnimation.AddClip(owl.pose.clips[0]);
			owl.owlNoise = owl.gameObject.AddComponent<AudioBasket>();
			owl.owlNoise.effects = new[] { Sound("Hoot"), Sound("Hoo") };
			popup.owl = owl;
			uiCam = MenuInput(false);
			// zeroFrameStart is set to 0 on the central loop added here.
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
		});
		Messenger<bool>.AddListener("pause", delegate(bool p) { pauses.Add(p); });
		Host.Frame(0.3f);
	}

	static AudioEffect Sound(string name)
	{
		AudioEffect effect = Add<AudioEffect>(name);
		effect.mySource = effect.gameObject.AddComponent<AudioSource>();
		effect.mySource.clip = new AudioClip(name, 1);
		return effect;
	}

	[Fact]
	public void TheTutorialPausesUntilConfirmedThenTheOwlGoesHome()
	{
		Scene();
		Tutorial.index = 0;
		tutEvent.SpawnInSpace(Vector3.zero);
		Host.Frame(0.3f);
		Assert.True(tutCam.enabled);
		Assert.Equal("Jump", popup.title.text);
		Assert.Equal("Tap to jump", popup.bodyText.text);
		// While the tutorial shows, the owl is parented to the pop-up's owlParent at local zero.
		Assert.Same(popup.owlParent, owl.transform.parent);
		Assert.Equal(Vector3.zero, owl.transform.localPosition);
		Assert.True(popup.showMe);

		// Past half its life the event pauses the game until the pop-up is confirmed.
		Host.Frames(3, 0.3f);
		Assert.True(SharedInfo.centralUpdate.IsPaused());
		Assert.Equal(0.8f, tutEvent.life.current, 3);
		Host.Frame(0.3f);
		Assert.Equal(0.8f, tutEvent.life.current, 3);
		Assert.Equal(new[] { true }, pauses);

		// Confirming unpauses at once; the pause listener then sees false twice more before the
		// event ends and the tutorial camera turns off.
		Tap(uiCam, popup);
		Assert.False(SharedInfo.centralUpdate.IsPaused());
		Assert.False(popup.showMe);
		Host.Frames(3, 0.3f);
		Assert.Equal(new[] { true, false, false }, pauses);
		Assert.False(tutEvent.isAwake);
		Assert.False(tutCam.enabled);
		Assert.Same(owlHome, owl.transform.parent);
		Assert.Equal(new Vector3(1, 1, 0), owl.transform.localPosition);
		Assert.True(owl.owlnimation.IsPlaying("flap"));
		Assert.True(mainCam.enabled);

		// The event is repeatable: the next tutorial shows its own text.
		Tutorial.index = 1;
		tutEvent.SpawnInSpace(Vector3.zero);
		Host.Frame(0.3f);
		Assert.Equal("Wall", popup.title.text);
		Assert.Equal("Slide down walls", popup.bodyText.text);
	}

	[Fact]
	public void TheMainCameraRestsWhileThePanelStandsShown()
	{
		Scene();
		Tutorial.index = 0;
		tutEvent.SpawnInSpace(Vector3.zero);
		// The main camera is still on in the first frame, off two frames later while the panel is
		// shown, and on one short frame after the confirm.
		Host.Frame(0.3f);
		Assert.True(mainCam.enabled);
		Host.Frames(2, 0.3f);
		Assert.False(mainCam.enabled);
		Tap(uiCam, popup);
		Host.Frame(0.05f);
		Assert.True(mainCam.enabled);
	}

	[Fact]
	public void AnIndexPastTheTextsKeepsThePreviousTextButStillShows()
	{
		Scene();
		Tutorial.index = 1;
		tutEvent.SpawnInSpace(Vector3.zero);
		Host.Frame(0.3f);
		popup.Hide();
		Tutorial.index = 7;
		// Index 7 has no entry, so the previous title stays while the pop-up is still shown.
		popup.LoadTutorial(Tutorial.index);
		Assert.Equal("Wall", popup.title.text);
		Assert.True(popup.showMe);
	}

	[Fact]
	public void FinishingTrainingIsSavedAndARevisitSkipsTheTutorial()
	{
		EndLevelLoad exit = null;
		RomperEvent training = null;
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			BuildFader();
			exit = Add<EndLevelLoad>("Exit");
			// Reaching this exit sets Player-state to 1 and starts loading scene 2.
			exit.nextLevel = 2;
			exit.trainingComplete = true;
			exit.gameObject.AddComponent<BoxCollider>();
			training = Add<RomperEvent>("Training");
			training.lifeLength = 5;
			training.playOnAwake = true;
			training.gameObject.AddComponent<TutorialRevisit>().myEvent = training;
		});
		// The tracker starts as a revisit, so the training event is ended before it plays.
		StatisticTracker.levelType = StatisticTracker.LevelType.REVISIT;
		Host.Frame(0.3f);
		Assert.False(training.life.isRunning);

		BoxCollider hero = Add<BoxCollider>("Hero");
		hero.tag = "Player";
		// Player-state is saved as 1 and loading scene 2 is logged at once, without another frame.
		Host.Enter(exit.collider, hero);
		Assert.Equal(1, PlayerPrefs.GetInt("Player-state"));
		Assert.True(Logged("loading:begin 2"));
	}
}
