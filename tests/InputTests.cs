using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J03 touch input and UI framework.</summary>
public class InputTests : Game
{
	Camera cam;
	GameObject grow;

	void BuildGrow(Vector3 position)
	{
		grow = Button("Grow", position);
		BounceGrow bounce = grow.AddComponent<BounceGrow>();
		bounce.goalSize = 1.2f;
		bounce.speed = 1;
	}

	/// <summary>Grow's scale after each of `frames` frames, the first of which carries `phase` at the target.</summary>
	List<float> Press(Component target, TouchPhase phase, int frames)
	{
		Vector3 p = cam.WorldToScreenPoint(target.transform.position);
		List<float> sizes = new List<float>();
		Host.Touches(new Touch(0, phase, new Vector2(p.x, p.y), Vector2.zero));
		for (int i = 0; i < frames; i++)
		{
			Host.Frame(0.05f);
			sizes.Add((float)System.Math.Round(grow.transform.localScale.x, 2));
		}
		return sizes;
	}

	/// <summary>A touch at the world point's screen point, for one frame of 0.03 s.</summary>
	static void Drag(Camera cam, TouchPhase phase, Vector3 world)
	{
		Vector3 p = cam.WorldToScreenPoint(world);
		Host.Touches(new Touch(0, phase, new Vector2(p.x, p.y), Vector2.zero));
		Host.Frame(0.03f);
	}

	[Fact]
	public void TapGrowsTheButtonAndForwardActionPassesItOn()
	{
		GameObject fwd = null;
		Host.Build(delegate {
			BuildGrow(new Vector3(-2, 0, 10));
			fwd = Button("Fwd", new Vector3(2, 0, 10));
			fwd.AddComponent<ForwardAction>().forwardTo = grow.GetComponent<UserInterfaceTouch>();
			cam = MenuInput(true);
		});
		Host.Frame(0.05f);
		float[] bounce = { 1.05f, 1.1f, 1.15f, 1.2f, 1.2f, 1.2f, 1.2f, 1.2f, 1.2f, 1.2f, 1.2f, 1.2f, 1.15f, 1.1f, 1.05f, 1, 1 };
		List<float> sizes = Press(grow.transform, TouchPhase.Began, 1);
		sizes.AddRange(Press(grow.transform, TouchPhase.Ended, 16));
		Assert.Equal(bounce, sizes);

		// Fwd's Began does nothing; its Ended forwards an activation to Grow, which grows alone.
		sizes = Press(fwd.transform, TouchPhase.Began, 1);
		sizes.AddRange(Press(fwd.transform, TouchPhase.Ended, 16));
		Assert.Equal(new[] { 1f, 1.05f, 1.1f, 1.15f, 1.2f }, sizes.GetRange(0, 5));
		Assert.Equal(1f, sizes[16]);
		Assert.Equal(Vector3.one, fwd.transform.localScale);
		Assert.Equal(2, SharedInfo.interaction.totalTouches);
	}

	[Fact]
	public void OnlyAnActiveBrokerSendsTouchesInsideItsRect()
	{
		GameObject outside = null;
		Host.Build(delegate {
			BuildGrow(new Vector3(-1, 0, 10));
			outside = Button("Outside", new Vector3(4, 0, 10));
			outside.AddComponent<ForwardAction>().forwardTo = grow.GetComponent<UserInterfaceTouch>();
			cam = MenuInput(true);
			cam.rect = new Rect(0, 0, 0.5f, 1);
		});
		Host.Frame(0.05f);
		// A touch right of the camera's half of the screen is not valid: nothing is sent.
		Assert.True(cam.WorldToScreenPoint(outside.transform.position).x > 0.7f * Screen.width);
		Tap(cam, outside.transform);
		Host.Frames(2, 0.05f);
		Assert.Equal(Vector3.one, grow.transform.localScale);

		// An inactive broker sends nothing; once activated, it ignores touches for 0.2 s.
		InterfaceBroker broker = cam.GetComponent<InterfaceBroker>();
		broker.Activate(false);
		Tap(cam, grow.transform);
		Host.Frames(2, 0.05f);
		Assert.Equal(Vector3.one, grow.transform.localScale);
		broker.Activate(true);
		Tap(cam, grow.transform);
		Host.Frames(2, 0.05f);
		Assert.Equal(Vector3.one, grow.transform.localScale);
		Tap(cam, grow.transform);
		Assert.True(grow.transform.localScale.x > 1);

		// The mouse stands in for a touch: down, held, up.
		Host.Frames(30, 0.05f);
		Assert.Equal(Vector3.one, grow.transform.localScale);
		Vector3 p = cam.WorldToScreenPoint(grow.transform.position);
		Host.Mouse(p, true, false);
		Host.Frame(0.05f);
		Host.Frame(0.05f);
		Host.Mouse(p, false, true);
		Host.Frame(0.05f);
		Host.Frames(5, 0.05f);
		Assert.Equal(1.2f, grow.transform.localScale.x, 3);
	}

	[Fact]
	public void APopUpBlockerTakesTheBlockableListenersPlace()
	{
		GameObject popUp = null;
		GameObject other = null;
		ForwardAction blocker = null;
		Host.Build(delegate {
			BuildGrow(new Vector3(0, 0, 10));
			other = Make("Other", typeof(UserInterfaceTouch), typeof(BounceGrow));
			grow.AddComponent<ForwardAction>().forwardTo = other.GetComponent<UserInterfaceTouch>();
			popUp = Make("PopUp", typeof(UserInterfaceTouch), typeof(BounceGrow));
			blocker = Add<ForwardAction>("Blocker");
			blocker.forwardTo = popUp.GetComponent<UserInterfaceTouch>();
			cam = MenuInput(true);
		});
		Host.Frame(0.05f);
		UserInterfaceItem.AddBlockerToSelf(grow, blocker);
		Tap(cam, grow.transform);
		// The blocker and the unblockable BounceGrow hear it; the blockable ForwardAction does not.
		Assert.True(grow.transform.localScale.x > 1);
		Assert.True(popUp.transform.localScale.x > 1);
		Assert.Equal(Vector3.one, other.transform.localScale);

		Host.Frames(30, 0.05f);
		UserInterfaceItem.RemoveBlocker(grow);
		Tap(cam, grow.transform);
		Assert.True(other.transform.localScale.x > 1);
		Assert.Equal(Vector3.one, popUp.transform.localScale);
	}

	[Fact]
	public void ADraggedKnobFollowsTheTouchActivatesTheDragNodeAndReturnsHome()
	{
		Dragable knob = null;
		PlayAudioSource slot = null;
		Transform spare = null;
		Host.Build(delegate {
			knob = Button("Knob", new Vector3(0, 0, 10)).AddComponent<Dragable>();
			knob.tag = "Drag";
			knob.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 4);
			knob.recoverDelay = 0.2f;
			cam = MenuInput(true);
			knob.myInterfaceBroker = cam.GetComponent<InterfaceBroker>();
			// The drop slot sits behind the knob, so rays through the knob hit the knob.
			slot = Make("Slot", typeof(BoxCollider), typeof(DragNode), typeof(PlayAudioSource)).GetComponent<PlayAudioSource>();
			slot.transform.parent = cam.transform;
			slot.transform.position = new Vector3(3, 0, 11);
			slot.selectedAudio = slot.gameObject.AddComponent<AudioSource>();
			slot.activatedAudio = new GameObject("Drop").AddComponent<AudioSource>();
			spare = Make("Spare", typeof(BoxCollider), typeof(DragNode)).transform;
			spare.position = new Vector3(-3, 0, 11);
		});
		Host.Frame(0.03f);
		Drag(cam, TouchPhase.Began, new Vector3(0, 0, 10));
		for (int x = 1; x <= 3; x++)
			Drag(cam, TouchPhase.Moved, new Vector3(x, 0, 10));
		Assert.InRange(knob.transform.position.x, 2.9f, 3);
		Assert.Equal(0, slot.activatedAudio.plays);

		// Over the slot, the contact selects the DragNode; the release activates it.
		Collider knobCollider = knob.collider, slotCollider = slot.collider;
		Host.Stay(slotCollider, knobCollider);
		Drag(cam, TouchPhase.Moved, new Vector3(3, 0, 10));
		Assert.Equal(1, slot.selectedAudio.plays);
		Host.Stay(slotCollider, knobCollider);
		Drag(cam, TouchPhase.Ended, new Vector3(3, 0, 10));
		Host.Stay(slotCollider, knobCollider);
		Host.Frame(0.03f);
		Assert.Equal(1, slot.activatedAudio.plays);
		Assert.InRange(knob.transform.position.x, 2.9f, 3);

		// After recoverDelay it slides home, while a finger rests on a spare slot, which the broker does not hold.
		for (int i = 0; i < 30; i++)
			Drag(cam, i == 0 ? TouchPhase.Began : TouchPhase.Moved, spare.position);
		Assert.True(knob.transform.position.x <= 0.1f);
	}

	[Fact]
	public void AnalogStickReleasesOneLaunchPerGesture()
	{
		AnalogStick stick = null;
		Host.Build(delegate {
			stick = Add<AnalogStick>("Stick");
			stick.analogCenter = new Vector2(100, 100);
			cam = MenuInput(true);
		});
		Host.Frame(0.05f);
		Touch(TouchPhase.Began, 100, 100);
		// A move far outside the radius, before any drag, is not picked up.
		Touch(TouchPhase.Moved, 100, 400);
		Assert.False(stick.isDragging);
		Touch(TouchPhase.Moved, 100, 150);
		Assert.True(stick.isDragging);
		Assert.Equal(new Vector2(0, 50), stick.analogOutput);
		Touch(TouchPhase.Ended, 130, 60);
		Assert.True(stick.isRipe);
		Assert.Equal(new Vector2(30, -40), stick.analogOutput);
		stick.isSlingShot = true;
		Assert.Equal(new Vector2(-0.6f, 0.8f), stick.Harvest());
		Assert.False(stick.isRipe);

		// Asleep after the release: a second gesture is ignored until Reset.
		Touch(TouchPhase.Began, 100, 100);
		Touch(TouchPhase.Ended, 100, 150);
		Assert.False(stick.isRipe);
		stick.Reset();
		stick.ignoreNext = true;
		Touch(TouchPhase.Began, 100, 100);
		Touch(TouchPhase.Ended, 100, 150);
		Assert.False(stick.isRipe);
		Assert.False(stick.isDragging);
		Touch(TouchPhase.Began, 100, 100);
		Touch(TouchPhase.Ended, 100, 150);
		Assert.True(stick.isRipe);
	}

	static void Fingers(params Touch[] touches)
	{
		Host.Touches(touches);
		Host.Frame(0.05f);
	}

	[Fact]
	public void AFingerLandingAsTheStickFingerLiftsDoesNotHideTheRelease()
	{
		AnalogStick stick = null;
		Host.Build(delegate {
			stick = Add<AnalogStick>("Stick");
			MenuInput(true);
		});
		Host.Frame(0.05f);
		Touch(TouchPhase.Began, 100, 100);
		Touch(TouchPhase.Ended, 100, 100);
		// Finger 1 lands while the stick sleeps; finger 2 takes the woken stick, later in the table.
		Fingers(new Touch(1, TouchPhase.Began, new Vector2(300, 100), Vector2.zero));
		stick.Reset();
		Fingers(new Touch(1, TouchPhase.Ended, new Vector2(300, 100), Vector2.zero), new Touch(2, TouchPhase.Began, new Vector2(100, 100), Vector2.zero));
		// Finger 3 takes finger 1's freed place, ahead of finger 2's release.
		Fingers(new Touch(3, TouchPhase.Began, new Vector2(300, 100), Vector2.zero), new Touch(2, TouchPhase.Ended, new Vector2(100, 150), Vector2.zero));
		Assert.True(stick.isRipe);
	}

	[Fact]
	public void AFingerLandingAsTheVirtualPadFingerLiftsDoesNotHideTheRelease()
	{
		VPJumpControl pad = null;
		LevelSettings level = null;
		Host.Build(delegate {
			Add<SharedSettings>("Shared").levelLoadWait = Add<AssetBundleWait>("Wait");
			Add<CharacterAudio>("Voice");
			level = Add<LevelSettings>("Level");
			PlayerStandIn();
			pad = Add<VPJumpControl>("Pad");
			pad.pullBackThreshold = 1000;
			MenuInput(true);
		});
		// Finger 0 lands before the game is on; finger 1 takes the pad, later in the table.
		Fingers(new Touch(0, TouchPhase.Began, new Vector2(300, 100), Vector2.zero));
		level.gameOn = true;
		Fingers(new Touch(0, TouchPhase.Ended, new Vector2(300, 100), Vector2.zero), new Touch(1, TouchPhase.Began, new Vector2(100, 100), Vector2.zero));
		// Finger 2 takes finger 0's freed place, ahead of finger 1's release.
		Fingers(new Touch(2, TouchPhase.Began, new Vector2(300, 100), Vector2.zero), new Touch(1, TouchPhase.Ended, new Vector2(100, 150), Vector2.zero));
		Assert.True(pad.isRipe);
	}
}
