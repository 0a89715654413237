/*
 * Checks the follow camera, the vertical focus riding on it, camera shakes, aspect handling and
 * the dummy and ISO cameras that register in its place. Scene builds a CentralUpdate loop, a
 * target at y 10 and a camera at (5, 5, -18) with CameraScrolling and a child VerticalFocus; more
 * adds extra parts in the same build. The tests reach the active camera through
 * SharedInfo.cameraScrolling and step 0.05 s frames.
 */
using UnityEngine;
using Xunit;

/// <summary>J11 cameras.</summary>
public class CameraTests : Game
{
	Transform target;
	CameraScrolling scrolling;
	VerticalFocus focus;

	static Transform Point(string name, float y)
	{
		// Every point sits at x 5 and z 0, so only its height matters.
		Transform t = new GameObject(name).transform;
		t.position = new Vector3(5, y, 0);
		return t;
	}

	/// <summary>The loop, a target standing in for the player and the follow camera with its focus.</summary>
	void Scene(System.Action more)
	{
		Host.Build(delegate {
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
			target = Point("Target", 10);
			GameObject cam = Make("Cam", typeof(Camera));
			cam.transform.position = new Vector3(5, 5, -18);
			scrolling = cam.AddComponent<CameraScrolling>();
			scrolling.target = target;
			// Distance 9 with modifier 2 gives the -18 z seen at rest, the z cap. Height offset 5
			// puts the rest height 5 above the target, and y is capped to 0..420.
			scrolling.distance = 9;
			scrolling.distanceModifier = 2;
			scrolling.heightOffsetUp = 5;
			scrolling.defaultSpringiness = 3;
			scrolling.yCapBottom = 0;
			scrolling.yCapTop = 420;
			scrolling.zCapBack = -18;
			scrolling.editAspect = new Camera[0];
			focus = Add<VerticalFocus>("Focus");
			focus.cameraHeight = 10;
			// Parented at local zero, so the focus moves with the camera.
			focus.transform.parent = cam.transform;
			focus.transform.localPosition = Vector3.zero;
			if (more != null)
				more();
		});
	}

	float Y
	{
		get { return scrolling.transform.position.y; }
	}

	/// <summary>Runs until the camera rests on its goal.</summary>
	void Settle()
	{
		// 200 frames of 0.05 s: ten seconds.
		Host.Frames(200, 0.05f);
	}

	[Fact]
	public void TheCameraSpringsToThePlayerAndLooksAtABeacon()
	{
		Transform beacon = null;
		Scene(delegate { beacon = Point("Beacon", 30); });
		float[] heights = new float[61];
		bool[] waits = new bool[61];
		for (int i = 1; i <= 60; i++)
		{
			Host.Frame(0.05f);
			heights[i] = Y;
			// Records height and wait flag each frame. The camera springs from 5 toward 15 (target
			// 10 plus offset 5), and the wait clears between frames 17 and 18.
			waits[i] = SharedInfo.cameraScrolling.WaitForCamera();
		}
		Assert.Equal(5.00f, heights[1], 2);
		Assert.Equal(5.04f, heights[2], 2);
		Assert.Equal(6.57f, heights[10], 2);
		Assert.Equal(10.18f, heights[20], 2);
		Assert.Equal(14.54f, heights[40], 2);
		Assert.Equal(14.98f, heights[60], 2);
		Assert.True(waits[17]);
		Assert.False(waits[18]);
		Assert.Equal(3f, scrolling.springiness);
		Assert.Equal(-18f, scrolling.transform.position.z);

		// A look at the beacon at 30 starts a wait at once. It reaches 29.3 after 19 frames, the
		// wait ends on the 26th frame, and 13 frames later the camera is heading back down at
		// 15.55.
		SharedInfo.cameraScrolling.LookAt(1.0f, beacon, true, false);
		Assert.True(SharedInfo.cameraScrolling.WaitForCamera());
		Host.Frames(19, 0.05f);
		Assert.Equal(29.3f, Y, 1);
		Assert.True(SharedInfo.cameraScrolling.WaitForCamera());
		Host.Frames(6, 0.05f);
		Assert.True(SharedInfo.cameraScrolling.WaitForCamera());
		Host.Frame(0.05f);
		Assert.False(SharedInfo.cameraScrolling.WaitForCamera());
		Host.Frames(13, 0.05f);
		Assert.Equal(15.55f, Y, 2);

		// The focus rides with the camera and answers the screen tests around it.
		Settle();
		// At rest at 15 with cameraHeight 10, OnScreen holds up to 20, JustAboveScreen up to 35,
		// and UnderScreen applies below 7.5.
		Assert.True(focus.OnScreen(new Vector3(5, 19.9f, 0)));
		Assert.False(focus.OnScreen(new Vector3(5, 20.1f, 0)));
		Assert.True(focus.AboveScreen(new Vector3(5, 20.1f, 0)));
		Assert.True(focus.JustAboveScreen(new Vector3(5, 34.9f, 0)));
		Assert.False(focus.JustAboveScreen(new Vector3(5, 35.1f, 0)));
		Assert.True(focus.InPlayZone(new Vector3(5, 5.1f, 0)));
		Assert.False(focus.UnderScreen(new Vector3(5, 7.6f, 0)));
		Assert.True(focus.UnderScreen(new Vector3(5, 7.4f, 0)));
	}

	[Fact]
	public void CapsEndALookBeyondThemAndHoldTheCamera()
	{
		Transform high = null;
		Scene(delegate { high = Point("Beacon", 500); });
		Settle();
		// A look at 500, past the 420 cap, ends the wait in one frame and leaves the camera at 15.
		SharedInfo.cameraScrolling.LookAt(1.0f, high, true, false);
		Host.Frame(0.05f);
		Assert.False(SharedInfo.cameraScrolling.WaitForCamera());
		Assert.Equal(15f, Y, 2);

		// A goal past the top cap is never reached: the cap holds the camera and ends the wait.
		target.position = new Vector3(5, 500, 0);
		RunUntil(() => Y == 420, 400, 0.05f);
		SharedInfo.cameraScrolling.WaitForCamera(true);
		Host.Frame(0.05f);
		Assert.Equal(420f, Y);
		Assert.False(SharedInfo.cameraScrolling.WaitForCamera());

		target.position = new Vector3(5, -50, 0);
		RunUntil(() => Y == 0, 400, 0.05f);
		Host.Frames(5, 0.05f);
		Assert.Equal(0f, Y);

		// Pulling back is capped at zCapBack; moving in is not.
		SharedInfo.cameraScrolling.AdjustDistance(12);
		Settle();
		Assert.Equal(-18f, scrolling.transform.position.z);
		SharedInfo.cameraScrolling.AdjustDistance(7);
		Settle();
		// Distance 12 would mean z -24 and is held at -18; distance 7 gives 7 × 2 = 14, so z is
		// -14.
		Assert.Equal(-14f, scrolling.transform.position.z, 2);
	}

	[Fact]
	public void ShakesFadeAndADeathPauseHoldsTheCamera()
	{
		BoxCollider shaker = null;
		Scene(delegate {
			shaker = Make("Shaker", typeof(BoxCollider), typeof(OnTriggerCameraShake)).GetComponent<BoxCollider>();
			shaker.isTrigger = true;
		});
		Settle();
		float rest = Y;
		// The crate entering the shaker trigger starts a shake, and the direct call that follows
		// must not replace it.
		Host.Enter(shaker, Add<BoxCollider>("Crate"));
		// A shorter, stronger shake does not replace the running one.
		SharedInfo.cameraScrolling.ShakeCamera(0.1f, 100f);
		float most = 0;
		for (int i = 0; i < 8; i++)
		{
			Host.Frame(0.05f);
			most = Mathf.Max(most, Mathf.Abs(Y - rest));
		}
		Assert.InRange(most, 0.01f, 0.3f);
		Host.Frames(2, 0.05f);
		Assert.Equal(rest, Y, 3);

		// During the death pause the camera holds its height while the target jumps to 25, and
		// time runs at 0.5.
		SharedInfo.cameraScrolling.DeathPause();
		target.position = new Vector3(5, 25, 0);
		// One second of pause at half speed is two seconds of frames.
		for (int i = 0; i < 39; i++)
		{
			Host.Frame(0.05f);
			Assert.Equal(rest, Y);
			Assert.Equal(0.5f, Time.timeScale);
		}
		Assert.True(SharedInfo.cameraScrolling.WaitForCamera());
		Host.Frames(2, 0.05f);
		Assert.InRange(Y - rest, 0.0001f, 0.05f);
		RunUntil(() => !SharedInfo.cameraScrolling.WaitForCamera(), 200, 0.05f);
		// Once the wait clears, the camera has followed toward 30 (target 25 plus offset 5).
		Assert.InRange(Y, 24f, 30f);
	}

	[Fact]
	public void AspectFixesPillarboxWideScreensAndWidenNarrowOnesOnce()
	{
		// A 768×1024 screen is 0.75 wide per unit of height, wider than 640:960 (0.667). The
		// edited UI camera narrows to 0.667 / 0.75 = 0.8889 wide, leaving 0.0556 on each side.
		Host.SetScreen(768, 1024);
		Camera ui = null, full = null, half = null;
		Scene(delegate {
			ui = Add<Camera>("UICam");
			scrolling.editAspect = new[] { ui };
			full = Add<Camera>("Full");
			full.gameObject.AddComponent<AspectFixWide>();
			half = Add<Camera>("Half");
			half.rect = new Rect(0, 0, 1, 0.5f);
			half.gameObject.AddComponent<AspectFixWide>();
		});
		Host.Frames(3, 0.05f);
		Assert.Equal(0.8889f, ui.rect.width, 3);
		Assert.False(ui.rect.Contains(new Vector2(0.055f, 0.5f)));
		Assert.True(ui.rect.Contains(new Vector2(0.056f, 0.5f)));
		Assert.Equal(1f, scrolling.camera.rect.width);
		Assert.Equal(60f, ui.fieldOfView);
		// AspectFixWide compares the main view with its own rect's share of 640:960, at Start only.
		Assert.Equal(60f, full.fieldOfView);
		Assert.Equal(69f, half.fieldOfView, 3);
		Assert.Equal(6f, half.orthographicSize, 3);
		Assert.False(Logged("AspectFixWide Fix Full"));

		// On the narrower 640×1136 screen the UI camera takes the full width and widens its view
		// instead. Going back and forth leaves four "EditAspect" log lines.
		Host.SetScreen(640, 1136);
		Host.Frames(3, 0.05f);
		Assert.Equal(1f, ui.rect.width);
		Assert.Equal(69f, ui.fieldOfView, 3);
		Assert.Equal(6f, ui.orthographicSize, 3);
		Assert.Equal(60f, full.fieldOfView);
		Host.SetScreen(768, 1024);
		Host.Frame(0.05f);
		Host.SetScreen(640, 1136);
		Host.Frames(3, 0.05f);
		Assert.Equal(69f, ui.fieldOfView, 3);
		Assert.Equal(4, Host.log.FindAll(l => l.StartsWith("EditAspect")).Count);
	}

	[Fact]
	public void TheDummyAndTheIsoCameraServeTheCallers()
	{
		BoxCollider shaker = null;
		Host.Build(delegate {
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
			// A camera with ActionCameraDummy takes SharedInfo.cameraScrolling and
			// SharedInfo.mainCamera, survives a shake trigger and never asks callers to wait.
			Make("Cam", typeof(Camera), typeof(ActionCameraDummy));
			shaker = Make("Shaker", typeof(BoxCollider), typeof(OnTriggerCameraShake)).GetComponent<BoxCollider>();
		});
		Host.Frame(0.05f);
		Host.Enter(shaker, Add<BoxCollider>("Crate"));
		Assert.IsType<ActionCameraDummy>(SharedInfo.cameraScrolling);
		Assert.Equal("Cam", SharedInfo.mainCamera.name);
		Assert.False(SharedInfo.cameraScrolling.WaitForCamera());

		// The ISO camera follows the same way but has no caps.
		Host.Reset();
		CameraFollowISO iso = null;
		Host.Build(delegate {
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
			target = Point("Target", 500);
			iso = Make("Iso", typeof(Camera)).AddComponent<CameraFollowISO>();
			iso.target = target;
			iso.distance = 9;
			iso.distanceModifier = 2;
			iso.heightOffsetUp = 5;
			iso.editAspect = new Camera[0];
		});
		// The ISO camera registers itself during the build, before any frame runs.
		Assert.Same(iso, SharedInfo.cameraScrolling);
		Host.Frame(0.05f);
		RunUntil(() => !iso.WaitForCamera(), 400, 0.05f);
		// With no caps it follows the target at 500 to between 499 and 505, where the capped
		// camera stops at 420.
		Assert.InRange(iso.transform.position.y, 499f, 505f);
	}
}
