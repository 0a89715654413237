/*
 * Flies MarkSet cameras between marks when menu buttons are tapped, checks MarkDisable buttons
 * that react to the chosen mark, and covers a diorama scrolled by an AnalogStick and a pedestal
 * spun by RotateBySwipe. MapCam builds a two-mark camera driven by FlightLerp, and UnderCam
 * parents buttons to the menu camera built by MenuInput. Press sends one touch and records
 * MapCam's rounded x after each 0.1 s frame into the shared xs list, which tests read and clear
 * between steps. A mark switch reaches only sets on the same MarkLayer.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J05 menu camera marks.</summary>
public class MarkTests : Game
{
	Camera cam;
	MarkSet map;
	/// <summary>
	/// Entries accumulate across Press calls until cleared; in the out-of-range test four presses
	/// of 1, 1, 1 and 10 frames give the 13 zeros it expects.
	/// </summary>
	List<float> xs = new List<float>();

	/// <summary>"MapCam" at mark 0 of (0,0,-10) and (10,0,-10), flown by a FlightLerp.</summary>
	void MapCam(MarkSet.MarkLayer layer)
	{
		// The camera starts on mark 0, so a flight that is never redirected is already done after
		// one frame.
		map = Add<MarkSet>("MapCam");
		map.transform.position = new Vector3(0, 0, -10);
		FlightLerp lerp = map.gameObject.AddComponent<FlightLerp>();
		lerp.minSpeed = 1;
		lerp.topSpeed = 3;
		lerp.buffer = 0.01f;
		map.myLayer = layer;
		map.mark = new[] { new GameObject("M0").transform, new GameObject("M1").transform };
		map.mark[0].position = new Vector3(0, 0, -10);
		map.mark[1].position = new Vector3(10, 0, -10);
		// Static here; the Closet set in the moved-mark test leaves it unset and follows its mark
		// after MarkMove moves it.
		map.staticMark = true;
		map.myFlight = lerp;
	}

	T UnderCam<T>(string name, Vector3 position) where T : Component
	{
		GameObject go = Button(name, position);
		// Assigning the parent keeps the button's world position, so the screen point Press
		// computes still lands on it.
		go.transform.parent = cam.transform;
		return go.AddComponent<T>();
	}

	/// <summary>A touch at the target's screen point, then `frames` frames of 0.1 s, MapCam's x after each.</summary>
	void Press(Component target, TouchPhase phase, int frames)
	{
		Vector3 p = cam.WorldToScreenPoint(target.transform.position);
		Host.Touches(new Touch(0, phase, new Vector2(p.x, p.y), Vector2.zero));
		for (int i = 0; i < frames; i++)
		{
			Host.Frame(0.1f);
			xs.Add((float)System.Math.Round(map.transform.position.x, 2));
		}
	}

	[Fact]
	public void ButtonsFlyTheMapCameraToTheirMarks()
	{
		MarkSwitch right = null;
		MarkToggle toggle = null;
		Collider shop = null;
		Host.Build(delegate {
			MapCam(MarkSet.MarkLayer.RED);
			cam = MenuInput(true);
			right = UnderCam<MarkSwitch>("GoRight", new Vector3(-2, 0, 10));
			right.switchTo = 1;
			toggle = UnderCam<MarkToggle>("Toggle", new Vector3(0, 0, 10));
			toggle.toggleBetween = new[] { 1, 0 };
			shop = Make("ShopBtn", typeof(BoxCollider), typeof(MarkDisable)).collider;
			shop.transform.parent = cam.transform;
			shop.transform.position = new Vector3(5, 5, 10);
			shop.GetComponent<MarkDisable>().disableOnMark = 1;
		});
		Host.Frame(0.1f);
		Press(right, TouchPhase.Began, 1);
		// The log is cleared after the Began frame so Logged("Switch") can only be satisfied by
		// the release.
		Host.log.Clear();
		Press(right, TouchPhase.Ended, 6);
		Assert.True(Logged("Switch"));
		Assert.False(shop.enabled);
		// MapCam updates before the input, so it starts a frame after the release.
		Assert.Equal(new[] { 0, 0, 1f, 2.44f, 4.3f, 6.01f, 7.21f }, xs);
		FlightLerp flight = (FlightLerp)map.myFlight;
		// Up to 50 more frames of 0.1 s run until the lerp reports done.
		RunUntil(() => flight.isDone, 50, 0.1f);
		Assert.InRange(map.transform.position.x, 9.99f, 10);

		xs.Clear();
		Press(toggle, TouchPhase.Began, 1);
		Press(toggle, TouchPhase.Ended, 4);
		Assert.True(Logged("ToggleMark"));
		// toggleBetween {1, 0} sends the camera from mark 1 back to mark 0, and the readings
		// mirror the outbound run: 10 - 2.44 is about 7.55.
		Assert.Equal(new[] { 9.99f, 9.99f, 8.99f, 7.55f, 5.69f }, xs);
		Assert.False(flight.isDone);
		// Leaving mark 1 re-enables the shop button that mark 1 had disabled.
		Assert.True(shop.enabled);
	}

	[Fact]
	public void AFlightToTheMarkItIsAlreadyOnIsDone()
	{
		Host.Build(delegate { MapCam(MarkSet.MarkLayer.RED); });
		Host.Frame(0.1f);
		Assert.True(map.myFlight.isDone);
	}

	[Fact]
	public void MarksPastTheListOrOnAnotherLayerLeaveTheCamera()
	{
		MarkSwitch far = null, blue = null;
		Collider shop = null;
		Host.Build(delegate {
			MapCam(MarkSet.MarkLayer.RED);
			cam = MenuInput(true);
			far = UnderCam<MarkSwitch>("Far", new Vector3(-2, 0, 10));
			far.switchTo = 5;
			blue = UnderCam<MarkSwitch>("Blue", new Vector3(0, 0, 10));
			blue.switchTo = 5;
			// The BLUE switch does not reach the RED camera or the shop, so the shop stays enabled
			// after its tap.
			blue.myLayer = MarkSet.MarkLayer.BLUE;
			shop = Make("ShopBtn", typeof(BoxCollider), typeof(MarkDisable)).collider;
			shop.transform.position = new Vector3(5, 5, 10);
			shop.GetComponent<MarkDisable>().disableOnMark = 5;
		});
		Host.Frame(0.1f);
		Press(blue, TouchPhase.Began, 1);
		Press(blue, TouchPhase.Ended, 1);
		Assert.True(shop.enabled);
		// Mark 5 of two: the camera keeps mark 0, while the shop button still hears it.
		Press(far, TouchPhase.Began, 1);
		Press(far, TouchPhase.Ended, 10);
		Assert.False(shop.enabled);
		// Mark 5 of a two-mark set leaves the flight's target on mark 0, while the shop, listening
		// for mark 5, is disabled.
		Assert.Equal(map.mark[0].position, map.myFlight.idealPosition);
		Assert.Equal(new float[13], xs);
	}

	[Fact]
	public void AMovedMarkIsFollowedByASetThatIsNotStatic()
	{
		MarkMove move = null;
		Flight flight = null;
		Host.Build(delegate {
			cam = MenuInput(true);
			map = Add<MarkSet>("Closet");
			// Flight, not FlightLerp, drives this set, with a movement rate of 2 units a second.
			flight = map.gameObject.AddComponent<Flight>();
			flight.acceleration = 2;
			map.mark = new[] { new GameObject("Stand").transform };
			move = Button("Here", new Vector3(0, 0, 10)).AddComponent<MarkMove>();
			move.mark = map.mark[0];
			move.move = new GameObject("Spot").transform;
			move.move.position = new Vector3(4, 0, 0);
			move.staticMove = true;
		});
		// A static move keeps the spot's position from Awake.
		move.move.position = new Vector3(9, 9, 9);
		Host.Frame(0.1f);
		Press(move, TouchPhase.Began, 1);
		Press(move, TouchPhase.Ended, 2);
		Assert.Equal(new Vector3(4, 0, 0), map.mark[0].position);
		Assert.Equal(new Vector3(4, 0, 0), flight.idealPosition);
		// Far from its mark, Flight moves at most `acceleration` units a second: two frames so far.
		Assert.InRange(map.transform.position.x, 0.39f, 0.41f);
	}

	[Fact]
	public void TheDioramaScrollsWithTheStickAndThePedestalSpinsWithASwipe()
	{
		DiaramaCamera diorama = null;
		RotateBySwipe spin = null;
		Host.Build(delegate {
			cam = MenuInput(true);
			cam.gameObject.AddComponent<TintGroupManager>();
			// The main camera sits at y = 4, and the diorama's y equals it after the first frame.
			Add<ActionCameraDummy>("MainCam").gameObject.AddComponent<Camera>().transform.position = new Vector3(0, 4, 0);
			diorama = Make("Diorama", typeof(AnalogStick), typeof(DiaramaCamera)).GetComponent<DiaramaCamera>();
			// touchAnywhere lets the stick take a touch far from its centre, so a drag at (320,
			// 700) reaches it.
			diorama.GetComponent<AnalogStick>().touchAnywhere = true;
			GameObject pad = Button("Pad", new Vector3(0, -4, 10));
			pad.GetComponent<BoxCollider>().size = new Vector3(10, 2, 1);
			spin = pad.AddComponent<RotateBySwipe>();
			spin.mySwipe = pad.GetComponent<UserInterfaceTouch>();
			spin.rotateUs = new List<Transform> { new GameObject("Pedestal").transform };
		});
		Host.Frame(0.1f);
		Assert.Equal(4, diorama.transform.position.y);
		// Dragging up scrolls up at 15 a second (0.05 s frames); dragging down, above yBottom, scrolls down.
		Touch(TouchPhase.Began, 320, 700);
		Touch(TouchPhase.Moved, 320, 800);
		Touch(TouchPhase.Moved, 320, 800);
		float top = diorama.transform.position.y;
		// Two Moved frames of 0.05 s at 15 a second add 1.5 to the starting 4.
		Assert.Equal(5.5f, top, 3);
		Touch(TouchPhase.Moved, 320, 600);
		Touch(TouchPhase.Moved, 320, 600);
		Assert.True(diorama.transform.position.y < top);
		Touch(TouchPhase.Ended, 320, 600);
		Host.Frames(2, 0.1f);
		// Releasing the scroll gesture leaves nothing to harvest.
		Assert.False(diorama.GetComponent<AnalogStick>().isRipe);

		// A swipe to the right spins the pedestal, which slows to a stop.
		Vector3 p = cam.WorldToScreenPoint(spin.transform.position);
		Transform pedestal = spin.rotateUs[0];
		Touch(TouchPhase.Began, p.x, p.y);
		Touch(TouchPhase.Moved, p.x + 64, p.y);
		Touch(TouchPhase.Ended, p.x + 64, p.y);
		// A 64-pixel swipe to the right is expected to give a Rotate of 36.
		Assert.Equal(36, spin.Rotate, 3);
		Host.Frames(30, 0.1f);
		Assert.NotEqual(Quaternion.identity, pedestal.rotation);
		// After 30 frames of 0.1 s the spin has slowed to zero but left the pedestal turned.
		Assert.Equal(0, spin.velocity, 4);
	}
}
