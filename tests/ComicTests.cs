/*
 * Tests comic playback. Comic shows the frames of each page one after another, and ComicMenu's
 * Next and Prev buttons skip, turn or restart pages. Next after the end of the last page loads
 * scene 5 through the fader. Scene builds two pages: the first has an instant frame and a fading
 * one, the second a single instant frame. Its callback can add more before the menu camera is
 * made. Fades are checked through the alpha of each frame's material.
 */
using UnityEngine;
using Xunit;

/// <summary>J25 comics.</summary>
public class ComicTests : Game
{
	Comic comic;
	ComicMenu menu;
	LoadingFader fader;
	Camera cam;

	static ComicFrame Frame(string name, ComicFrame.FrameTransition transition)
	{
		// Each frame stays one second. Its object and its text renderer are separate objects, so
		// the tests can check them apart.
		ComicFrame frame = new ComicFrame();
		frame.transition = transition;
		frame.timeOnScreen = 1;
		frame.hideFrame = -1;
		frame.myObject = new GameObject(name);
		frame.myObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
		frame.textObjects = new Renderer[] { new GameObject(name + " text").AddComponent<MeshRenderer>() };
		return frame;
	}

	static ComicPage Page(params ComicFrame[] frames)
	{
		ComicPage page = new ComicPage();
		page.frames = frames;
		return page;
	}

	void Scene(System.Action more = null)
	{
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			fader = BuildFader();
			comic = Add<Comic>("Comic");
			comic.uiCamera = Add<Camera>("ComicCam");
			comic.wait = 0.5f;
			comic.pages = new[] {
				Page(Frame("F0", ComicFrame.FrameTransition.INSTANT), Frame("F1", ComicFrame.FrameTransition.FADE)),
				Page(Frame("G0", ComicFrame.FrameTransition.INSTANT)) };
			menu = Add<ComicMenu>("Menu");
			menu.nextItem = Button("Next", new Vector3(2, 0, 10)).GetComponent<UserInterfaceTouch>();
			menu.prevItem = Button("Prev", new Vector3(-2, 0, 10)).GetComponent<UserInterfaceTouch>();
			// The scene index the last Next hands to the loader, which shows up in the log as
			// loading:begin 5.
			menu.nextScene = 5;
			menu.midLevel = true;
			menu.checkForProduct = "";
			cam = MenuInput(false);
			if (more != null)
				more();
		});
	}

	static Color Colour(ComicFrame frame)
	{
		return frame.myObject.renderer.sharedMaterial.color;
	}

	[Fact]
	public void FramesAppearOneAtATimeAndTheLastPageLoadsTheLevel()
	{
		Scene();
		ComicFrame f0 = comic.pages[0].frames[0], f1 = comic.pages[0].frames[1], g0 = comic.pages[1].frames[0];
		// After two 0.3 s frames only F0 is shown, at full alpha; its text appears one frame
		// later.
		Host.Frames(2, 0.3f);
		Assert.True(f0.myObject.active);
		Assert.False(f1.myObject.active);
		Assert.Equal(1, Colour(f0).a);
		Host.Frame(0.3f);
		Assert.True(f0.textObjects[0].enabled);

		// Next skips the rest of the frame's time; the fading frame comes in from clear.
		Tap(cam, menu.nextItem);
		Assert.True(f1.myObject.active);
		Assert.Equal(0, Colour(f1).a);
		Host.Frame(0.3f);
		// Starting from alpha 0, one 0.3 s frame brings the fading frame to 0.6.
		Assert.Equal(0.6f, Colour(f1).a, 3);
		RunUntil(() => comic.hasEnded, 10, 0.3f);
		Assert.Equal(1, Colour(f1).a);
		Assert.Equal(Color.white.r, Colour(f0).r);

		// Next at the end of a page fades it out and starts the next.
		Tap(cam, menu.nextItem);
		RunUntil(() => g0.myObject.active, 10, 0.3f);
		Assert.False(f0.myObject.active);
		// Turning the page also switches off the comic's own camera.
		Assert.False(comic.uiCamera.enabled);
		Tap(cam, menu.nextItem);
		RunUntil(() => comic.hasEnded, 10, 0.3f);

		// Next at the end of the last page loads the next scene.
		Tap(cam, menu.nextItem);
		Assert.True(Logged("End"));
		Assert.True(Logged("Load NextScene"));
		Assert.True(Logged("loading:begin 5"));
		Assert.Equal("This will not stop", fader.loadName.text);
	}

	[Fact]
	public void PrevRestartsThePageAndNextDuringAFadeStartsNoSecond()
	{
		Scene();
		ComicFrame f0 = comic.pages[0].frames[0], f1 = comic.pages[0].frames[1];
		Host.Frames(2, 0.3f);
		Tap(cam, menu.nextItem);
		Host.Frame(0.3f);
		Assert.True(f1.myObject.active);

		// Prev on the first page restarts it: every frame is hidden again.
		Tap(cam, menu.prevItem);
		Assert.False(f0.myObject.active);
		Assert.False(f1.myObject.active);
		RunUntil(() => comic.hasEnded, 20, 0.3f);

		// The fade-out takes 0.2 s; a second Next inside it does not restart it.
		TapNext(0.06f);
		TapNext(0.06f);
		// Two calls take four 0.06 s frames and F0 is still shown; one more frame hides it.
		Assert.True(f0.myObject.active);
		Host.Frame(0.06f);
		Assert.False(f0.myObject.active);
	}

	[Fact]
	public void TurningThePageSnapsTheStripAndItsChildBackToTheirOwnHomes()
	{
		Transform label = null;
		Scene(delegate {
			Dragable strip = Button("Strip", new Vector3(0, 3, 10)).AddComponent<Dragable>();
			strip.myInterfaceBroker = cam.GetComponent<InterfaceBroker>();
			label = new GameObject("Label").transform;
			label.parent = strip.transform;
			label.localPosition = new Vector3(0, 1, 0);
			strip.childDrag = label;
			menu.dragable = strip.GetComponent<UserInterfaceTouch>();
		});
		Host.Frames(2, 0.3f);
		Tap(cam, menu.nextItem);
		// The strip's home is (0, 3, 10) and the label sits 1 above it, so the label must come
		// back to (0, 4, 10).
		Assert.Equal(new Vector3(0, 4, 10), label.position);
	}

	/// <summary>
	/// One full tap: touch down, a frame, touch up, another frame, so each call moves time on by 2
	/// × dt.
	/// </summary>
	void TapNext(float dt)
	{
		Vector3 p = cam.WorldToScreenPoint(menu.nextItem.transform.position);
		Host.Touches(new Touch(0, TouchPhase.Began, p, Vector2.zero));
		Host.Frame(dt);
		Host.Touches(new Touch(0, TouchPhase.Ended, p, Vector2.zero));
		Host.Frame(dt);
	}
}
