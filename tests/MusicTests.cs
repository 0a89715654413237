using UnityEngine;
using Xunit;

/// <summary>J21 music and sound.</summary>
public class MusicTests : Game
{
	SoundTrack track;
	SoundTrackProgression tracker;
	MuteMusic muteMusic;
	MuteAll muteAll;
	Camera cam;
	Material on = new Material(Shader.Find("On"));
	Material off = new Material(Shader.Find("Off"));

	/// <summary>A level's soundtrack: four 8 s loops (the last the stuck loop), a tracker and the mute buttons.</summary>
	void Level(float stuckTime)
	{
		Host.Build(delegate {
			track = Music("Music");
			tracker = Add<SoundTrackProgression>("Tracker");
			tracker.mySoundtrack = track;
			tracker.stuckTrack = 3;
			tracker.stuckTime = stuckTime;
			muteMusic = Button("MuteMusic", new Vector3(-2, 0, 10)).AddComponent<MuteMusic>();
			muteMusic.button = muteMusic.gameObject.AddComponent<MeshRenderer>();
			muteMusic.matON = on;
			muteMusic.matOFF = off;
			muteAll = Button("MuteAll", new Vector3(2, 0, 10)).AddComponent<MuteAll>();
			muteAll.button = muteAll.gameObject.AddComponent<MeshRenderer>();
			muteAll.matON = on;
			muteAll.matOFF = off;
			cam = MenuInput(true);
		});
	}

	static SoundTrack Music(string name)
	{
		SoundTrack music = Add<SoundTrack>(name);
		music.fadeInTime = 0.5f;
		music.playOnAwake = true;
		float[] heights = { 0, 40, 80, 10000 };
		music.loops = new StartLoop[heights.Length];
		for (int i = 0; i < heights.Length; i++)
		{
			music.loops[i] = new StartLoop();
			music.loops[i].height = heights[i];
			music.loops[i].loop = new AudioClip("Loop" + i, 8);
		}
		return music;
	}

	AudioSource Source(int loop)
	{
		return track.loops[loop].mySource;
	}

	void Gate(float height)
	{
		tracker.transform.position = new Vector3(0, height, 0);
		SoundTrackProgression.GateComplete();
	}

	[Fact]
	public void GatesCrossFadeToHigherLoopsAndMuteMusicSilencesThem()
	{
		Level(30);
		Host.Frames(6, 0.1f);
		Assert.Equal(0, track.currentLoop);
		Assert.Equal(8, track.switchTime);
		Assert.True(Source(0).isPlaying);
		Assert.Equal(1, Source(0).volume, 3);

		Gate(50);
		Host.Frames(7, 0.1f);
		Assert.Equal(1, track.currentLoop);
		Assert.False(Source(0).isPlaying);
		Assert.True(Source(1).isPlaying);
		Assert.Equal(1, Source(1).volume, 3);

		// Muted as the next gate comes, the loop that fades in stays silent until unmuted.
		Gate(90);
		Tap(cam, muteMusic);
		Assert.True(SoundTrack.MUTE);
		Assert.Equal(0, Source(2).volume);
		Assert.Same(on, muteMusic.button.sharedMaterial);
		Host.Frames(7, 0.1f);
		Assert.Equal(2, track.currentLoop);
		Assert.False(Source(0).isPlaying);
		Assert.False(Source(1).isPlaying);
		Assert.Equal(0, Source(2).volume);
		Tap(cam, muteMusic);
		Assert.False(SoundTrack.MUTE);
		Assert.Equal(1, Source(2).volume, 3);
		Assert.Same(off, muteMusic.button.sharedMaterial);
	}

	[Fact]
	public void NextLoopAndQueueLoopStayWithinTheLoops()
	{
		Level(30);
		Host.Frame(0.1f);
		track.NextLoop();
		Host.Frame(0.1f);
		Assert.Equal(1, track.currentLoop);
		// Past the last loop, or the loop already playing, queues nothing.
		track.QueueLoop(track.loops.Length);
		track.QueueLoop(1);
		Host.Frame(0.1f);
		Assert.Equal(1, track.currentLoop);
		Assert.Equal(1, Source(1).plays);

		track.QueueLoop(3);
		Host.Frame(0.1f);
		Assert.Equal(3, track.currentLoop);
		// NextLoop on the last loop (as a boss fight or the credits call it) leaves it playing.
		track.NextLoop();
		Host.Frames(100, 0.1f);
		Assert.Equal(3, track.currentLoop);
		Assert.True(Source(3).isPlaying);
		Assert.Equal(1, Source(3).plays);
	}

	[Fact]
	public void NoProgressForStuckTimeQueuesTheStuckLoopUntilTheNextGate()
	{
		Level(3.05f);
		// The stuck loop is queued after 3.05 s but waits for loop 0 to come round again (8 s).
		Host.Frames(40, 0.1f);
		Assert.Equal(0, track.currentLoop);
		RunUntil(() => track.currentLoop == 3, 50, 0.1f);
		Assert.True(track.time < 0.8f);

		// A gate leaves the stuck loop for the loop of its height, and again with no height gained.
		Gate(90);
		Host.Frame(0.1f);
		Assert.Equal(2, track.currentLoop);
		RunUntil(() => track.currentLoop == 3, 120, 0.1f);
		Gate(90);
		Host.Frame(0.1f);
		Assert.Equal(2, track.currentLoop);
		// A gate at the same height queues nothing; neverStuck (a boss zone) keeps the stuck loop away.
		Gate(90);
		SoundTrackProgression.neverStuck = true;
		Host.Frames(120, 0.1f);
		Assert.Equal(2, track.currentLoop);
		Assert.Equal(2, Source(2).plays);
	}

	[Fact]
	public void MuteAllPausesTheListenerAndADestroyedTrackNoLongerHearsMute()
	{
		Level(30);
		Host.Frame(0.1f);
		Tap(cam, muteAll);
		Assert.True(MuteAll.MUTE);
		Assert.True(AudioListener.pause);
		Assert.Equal(0, AudioListener.volume);
		Assert.Same(on, muteAll.button.sharedMaterial);
		Tap(cam, muteAll);
		Assert.False(AudioListener.pause);
		Assert.Equal(1, AudioListener.volume);
		Assert.Same(off, muteAll.button.sharedMaterial);

		// The level's music goes and the next level brings its own.
		SoundTrack old = track;
		Host.Frames(6, 0.1f);
		Object.DestroyObject(old.gameObject);
		Host.Frame(0.1f);
		Host.Build(delegate { track = Music("Next"); });
		Host.Frames(6, 0.1f);
		Tap(cam, muteMusic);
		Assert.Equal(0, Source(0).volume);
		Assert.Equal(1, old.loops[0].mySource.volume, 3);
	}

	static AudioEffect Emitter(string name, AudioEffect.AudioEffectType type)
	{
		AudioEffect effect = Add<AudioEffect>(name);
		effect.type = type;
		effect.mySource = effect.gameObject.AddComponent<AudioSource>();
		effect.mySource.clip = new AudioClip(name, 1);
		return effect;
	}

	[Fact]
	public void AudioMarketPlaysAnIdleEmitterOfTheTypeOncePerCooldown()
	{
		AudioMarket market = null;
		AudioEffect a = null, b = null;
		Host.Build(delegate {
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
			market = Add<AudioMarket>("Sounds");
			a = Emitter("CollectA", AudioEffect.AudioEffectType.COLLECT);
			Emitter("Thud", AudioEffect.AudioEffectType.THUD);
			b = Emitter("CollectB", AudioEffect.AudioEffectType.COLLECT);
		});
		Host.Frame(0.1f);
		Vector3 p1 = new Vector3(1, 2, 0), p2 = new Vector3(3, 4, 0);
		market.PlayEffect(p1, AudioEffect.AudioEffectType.COLLECT, 1.1f);
		Assert.True(a.mySource.isPlaying);
		Assert.Equal(1.1f, a.mySource.pitch);
		Assert.Equal(p1, a.transform.position);
		// Within the 0.2 s cooldown a second one is dropped.
		market.PlayEffect(p2, AudioEffect.AudioEffectType.COLLECT);
		Assert.False(b.mySource.isPlaying);
		Host.Frames(3, 0.1f);
		market.PlayEffect(p2, AudioEffect.AudioEffectType.COLLECT);
		Assert.True(b.mySource.isPlaying);
		Assert.Equal(p2, b.transform.position);
		Assert.Equal(1, a.mySource.plays);
		// Once their clips end both are idle again and the first is picked.
		Host.Frames(12, 0.1f);
		market.PlayEffect(p1, AudioEffect.AudioEffectType.COLLECT);
		Assert.Equal(2, a.mySource.plays);
		Assert.Equal(1, b.mySource.plays);

		// RandomAudio never plays the same emitter twice in a row.
		RandomAudio random = new RandomAudio();
		random.clips = new AudioEffect[] { a, b };
		for (int i = 0; i < 4; i++)
			random.PlayNextAudio();
		Assert.Equal(4, a.mySource.plays);
		Assert.Equal(3, b.mySource.plays);
	}
}
