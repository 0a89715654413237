/*
 * Tests pooled effects. EffectMarket hands out idle Effects of a type, and DebrisMarket throws
 * idle Debris pieces; each is parked and returned when its life ends. DebrisBurst throws a set of
 * meshes, and CompoundMesh and its client pass meshes back and forth layer by layer. TintGroup
 * fades shared materials between death and normal colours, and UVUpdate scrolls and shines
 * materials. Scene builds the markets, two smokes with a 0.25 s life, two debris pieces with 0.55
 * s, a wood burst and a tint group, then runs one frame. Time moves only through Host.Frame and
 * Host.Frames, so each timing check is a count of fixed steps.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>J22 effects.</summary>
public class EffectsTests : Game
{
	EffectMarket effects;
	DebrisMarket debris;
	GameObject pool;
	Effect smoke1, smoke2;
	Debris deb0, deb1;
	Transform plank0, plank1;
	DebrisBurst wood;
	Material tinted = new Material(Shader.Find("Diffuse"));

	/// <summary>The markets, two pooled smokes, two debris pieces, a wood burst and a tint group; then one frame.</summary>
	void Scene(Action extra)
	{
		Host.Build(delegate {
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
			Add<VerticalFocus>("Focus").cameraHeight = 10;
			effects = Add<EffectMarket>("Effects");
			debris = Add<DebrisMarket>("Debris");
			pool = new GameObject("Pool");
			smoke1 = Pooled<Effect>("Smoke1", Effect.EffectType.SMOKE_SMALL, 0.25f);
			// Pooled smokes live under Pool and are expected back under it after use.
			smoke1.transform.parent = pool.transform;
			smoke2 = Pooled<Effect>("Smoke2", Effect.EffectType.SMOKE_SMALL, 0.25f);
			smoke2.transform.parent = pool.transform;
			// The debris pieces are MANUAL, a type the effect market never hands out.
			deb0 = Pooled<Debris>("Deb0", Effect.EffectType.MANUAL, 0.55f);
			deb1 = Pooled<Debris>("Deb1", Effect.EffectType.MANUAL, 0.55f);
			plank0 = new GameObject("Plank0").transform;
			plank1 = new GameObject("Plank1").transform;
			wood = Add<DebrisBurst>("Wood");
			wood.burstType = DebrisBurst.BurstType.WOOD;
			wood.burstMeshes = new Transform[] { plank0, plank1 };
			// One direction per mesh, in the same order as burstMeshes.
			wood.burstDirection = new Vector3[] { new Vector3(2, 5, 0), new Vector3(-2, -4, 0) };
			wood.rotation = new Vector3(0, 90, 0);
			wood.burstLife = 0.75f;
			wood.isAwake = false;
			TintGroup tint = Add<TintGroup>("Tint");
			tint.tintMe = new Material[] { tinted };
			// The tint runs between black for death and white for normal; Grey checks only red and
			// blue.
			tint.death = new Color(0, 0, 0, 1);
			tint.normal = new Color(1, 1, 1, 1);
			if (extra != null)
				extra();
			Add<TintGroupManager>("Tints");
		});
		Host.Frame(0.1f);
	}

	static T Pooled<T>(string name, Effect.EffectType type, float life) where T : Effect
	{
		T effect = Add<T>(name);
		effect.type = type;
		effect.lifeLength = life;
		effect.particles = new SubEffectParticle[0];
		effect.nested = new SubEffectNested[0];
		return effect;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// Vectors within 0.001 of each other count as equal, since positions are built from float
		// steps.
		Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + ", got " + actual);
	}

	static void Grey(float level, Color c)
	{
		Assert.Equal(level, c.r, 2);
		Assert.Equal(level, c.b, 2);
	}

	[Fact]
	public void MarketsHandOutIdleEffectsAndDebrisForTheirLives()
	{
		Scene(null);
		Vector3 p = new Vector3(1, 2, 0);
		// Each call takes the next idle smoke; with both busy, the third call gets null.
		Assert.Same(smoke1, effects.SpawnAtPosition(p, Effect.EffectType.SMOKE_SMALL));
		Assert.Same(smoke2, effects.SpawnAtPosition(p, Effect.EffectType.SMOKE_SMALL));
		Assert.Null(effects.SpawnAtPosition(p, Effect.EffectType.SMOKE_SMALL));
		Assert.True(smoke2.isAwake);
		Assert.Equal(p, smoke2.transform.position);
		// Three 0.1 s frames pass the 0.25 s life, so both smokes are parked at (0, -20, 0) under
		// Pool again.
		Host.Frames(3, 0.1f);
		foreach (Effect smoke in new[] { smoke1, smoke2 })
		{
			Assert.False(smoke.isAwake);
			Assert.Equal(new Vector3(0, -20, 0), smoke.transform.position);
			Assert.Same(pool.transform, smoke.transform.parent);
		}

		debris.DebrisBurst(DebrisBurst.BurstType.WOOD, new Vector3(2, 0, 0));
		Assert.True(wood.isAwake);
		Assert.Equal(1, deb1.debrisIdx);
		Host.Frame(0.1f);
		// plank0 moves 2 × 0.1 along x in one frame, 2 + 0.2 = 2.2; plank1, with an x speed of -2,
		// reaches 1.8.
		Near(new Vector3(2.2f, 0.41f, 0), plank0.position);
		Near(new Vector3(1.8f, 0.31f, 0), plank1.position);
		// By 0.6 s the pieces' 0.55 s life is over, so both are parked and free. The 0.75 s burst
		// stays awake until two frames later, at 0.8 s.
		Host.Frames(5, 0.1f);
		Assert.Equal(new Vector3(2, -20, 0), plank0.position);
		Assert.Equal(new Vector3(0, -20, 0), plank1.position);
		Assert.False(deb0.isAwake || deb1.isAwake);
		Assert.True(wood.isAwake);
		Host.Frames(2, 0.1f);
		Assert.False(wood.isAwake);

		// Tints start at the death colour, black.
		Grey(0, tinted.color);
		SharedInfo.tintManager.Respawn();
		// Half a second after Respawn the grey level is 0.5; the pause test sees it reach 1 after
		// eleven frames.
		Host.Frames(5, 0.1f);
		Grey(0.5f, tinted.color);
	}

	[Fact]
	public void AnEffectTriggersItsSubEffectsOnTimeAndClearsThemWhenKilled()
	{
		Effect boom = null, puff = null;
		ParticleEmitter sparks = null;
		AnimTriggeredEffect trigger = null;
		AudioEffect bang = null;
		Scene(delegate {
			Add<AudioMarket>("Sounds");
			bang = Add<AudioEffect>("Bang");
			bang.type = AudioEffect.AudioEffectType.SPLODE;
			bang.mySource = bang.gameObject.AddComponent<AudioSource>();
			bang.mySource.clip = new AudioClip("Bang", 2);
			puff = Pooled<Effect>("Puff", Effect.EffectType.NESTED, 0.25f);
			boom = Pooled<Effect>("Boom", Effect.EffectType.EXPLOSION, 0.5f);
			boom.audioEffect = AudioEffect.AudioEffectType.SPLODE;
			boom.doesSlowMo = true;
			GameObject system = Make("Sparks", typeof(ParticleEmitter), typeof(ParticleAnimator));
			sparks = system.GetComponent<ParticleEmitter>();
			boom.particles = new SubEffectParticle[] { new SubEffectParticle() };
			boom.particles[0].particleSystem = system;
			boom.nested = new SubEffectNested[] { new SubEffectNested() };
			boom.nested[0].effect = puff;
			// Puff starts 0.15 s in: still asleep after 0.1 s, awake after 0.2 s.
			boom.nested[0].triggerTime = 0.15f;
			trigger = Add<AnimTriggeredEffect>("Crusher");
			trigger.effect = Effect.EffectType.EXPLOSION;
			trigger.transform.position = new Vector3(3, 3, 0);
		});
		// MANUAL effects (the debris pieces) are never handed out.
		Assert.Null(effects.SpawnAtPosition(Vector3.zero, Effect.EffectType.MANUAL));

		// The animation event of the crusher.
		trigger.Trigger();
		Assert.Equal(new Vector3(3, 3, 0), boom.transform.position);
		Assert.True(bang.mySource.isPlaying);
		Assert.Equal(new Vector3(3, 3, 0), bang.transform.position);
		Host.Frame(0.1f);
		Assert.Equal(1, sparks.particleCount);
		Assert.True(sparks.emit);
		// The slow-motion explosion sets the time scale to 0.7 until it ends.
		Assert.Equal(0.7f, Time.timeScale, 3);
		Assert.False(puff.isAwake);
		Host.Frame(0.1f);
		// A one-shot stops emitting after its burst; the nested effect starts at its time.
		Assert.False(sparks.emit);
		Assert.True(puff.isAwake);
		Assert.Equal(new Vector3(3, 3, 0), puff.transform.position);

		RunUntil(() => !boom.isAwake, 20, 0.1f);
		// When the boom ends, its particles are cleared and each trigger flag is reset, so the
		// next Trigger plays it all again.
		Assert.Equal(0, sparks.particleCount);
		Assert.False(boom.particles[0].triggered || boom.nested[0].triggered);
		Assert.Equal(1, Time.timeScale);
		trigger.Trigger();
		Host.Frames(2, 0.1f);
		Assert.Equal(1, sparks.particleCount);
		Assert.True(boom.nested[0].triggered);
	}

	[Fact]
	public void DebrisComesFromAFreePieceAndGoesBackToItsCompoundMesh()
	{
		CompoundMesh crate = null;
		CompoundMeshClient display = null;
		Transform[] meshes = new Transform[3];
		Scene(delegate {
			crate = Add<CompoundMesh>("Crate");
			crate.transform.position = new Vector3(5, 5, 0);
			for (int i = 0; i < meshes.Length; i++)
			{
				meshes[i] = Add<MeshRenderer>("Mesh" + i).transform;
				meshes[i].parent = crate.transform;
				Add<MeshRenderer>("Overlay" + i).transform.parent = meshes[i];
			}
			crate.meshLayers = new BreakableMeshLayer[] { new BreakableMeshLayer(), new BreakableMeshLayer() };
			crate.meshLayers[0].meshList = new Transform[] { meshes[0], meshes[1] };
			crate.meshLayers[1].meshList = new Transform[] { meshes[2] };
			crate.defaultSelectable = new Material(Shader.Find("Selectable"));
			crate.highlightSelected = new Material(Shader.Find("Selected"));
			display = Add<CompoundMeshClient>("Display");
			display.compoundMesh = crate;
		});
		// No mesh: nothing is thrown and the piece stays free.
		Assert.Null(debris.CreateDebris(Vector3.zero, Vector3.up, Vector3.zero, null, false));
		Assert.False(deb0.isAwake || deb1.isAwake);

		// Right of x 5 a burst mirrors its directions; it takes both pieces, so a third throw gets none.
		debris.DebrisBurst(DebrisBurst.BurstType.WOOD, new Vector3(6, 0, 0));
		Host.Frame(0.1f);
		// Right of x 5 the x speed is mirrored: 6 − 2 × 0.1 = 5.8.
		Near(new Vector3(5.8f, 0.41f, 0), plank0.position);
		// Both pieces are busy, so this throw returns null.
		Assert.Null(debris.CreateDebris(Vector3.zero, Vector3.up, Vector3.zero, meshes[1], false));
		// Six frames let the pieces' 0.55 s life run out before the crate part.
		Host.Frames(6, 0.1f);

		// As a breakable crate does: show layer 0, highlight it, throw its extra mesh, break to layer 1.
		display.StartLayer();
		// StartLayer moves layer 0's meshes under the display and shows their overlays.
		Assert.Same(display.transform, meshes[0].parent);
		Renderer overlay = meshes[0].GetChild(0).renderer;
		Assert.True(overlay.enabled);
		display.HighlightMesh();
		Assert.Same(crate.highlightSelected, overlay.sharedMaterial);
		// Throws the second extra mesh, meshes[1], as debris that knows its crate.
		Transform thrown = debris.CreateDebris(Vector3.zero, new Vector3(0, 6, 0), Vector3.zero, crate, display.GetExtras()[1], true);
		Assert.NotNull(thrown);
		Assert.True(display.BreakDownLayer());
		// BreakDownLayer returns layer 0's meshes to the crate at its position, restores their
		// overlay material and moves layer 1 under the display.
		Assert.Same(crate.transform, meshes[0].parent);
		Assert.Equal(new Vector3(5, 5, 0), meshes[0].position);
		Assert.Same(crate.defaultSelectable, overlay.sharedMaterial);
		Assert.Same(display.transform, meshes[2].parent);
		RunUntil(() => !thrown.GetComponent<Debris>().isAwake, 10, 0.1f);
		// The thrown mesh also goes back to the crate, at its position, once its debris piece
		// sleeps.
		Assert.Same(crate.transform, meshes[1].parent);
		Assert.Equal(new Vector3(5, 5, 0), meshes[1].position);
		// Past the last layer the last mesh stays held.
		Assert.False(display.BreakDownLayer());
		Assert.Same(display.transform, meshes[2].parent);
	}

	[Fact]
	public void APauseFadesTintsToDeathAfterADelayAndTheMenuLockHoldsThem()
	{
		Scene(null);
		SharedInfo.tintManager.Respawn();
		// Eleven 0.1 s frames bring the grey level to 1, the normal colour.
		Host.Frames(11, 0.1f);
		Grey(1, tinted.color);
		SharedInfo.centralUpdate.Pause();
		Host.Frames(3, 0.1f);
		// The fade waits: after three paused frames the colour has not changed, and nine more
		// frames bring it to 0.5.
		Grey(1, tinted.color);
		Host.Frames(9, 0.1f);
		Grey(0.5f, tinted.color);
		// The menu's lock keeps an unpause from bringing the colour back.
		SharedInfo.tintManager.menuLock = true;
		SharedInfo.centralUpdate.UnPause();
		Host.Frames(10, 0.1f);
		Grey(0, tinted.color);
	}

	[Fact]
	public void TheArcSlowsTheShinersThatTheUVUpdateShines()
	{
		UVUpdate uv = null;
		Host.Build(delegate {
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
			uv = Add<UVUpdate>("UV");
			uv.uvMaterials = new UVUpdateMat[0];
			uv.shineMat = new Material[0];
			uv.AllAtOnce = true;
			uv.shiners = new ShineMat[] { new ShineMat(), new ShineMat() };
			uv.shiners[0].shineSpeed = 2;
			uv.shiners[1].shineSpeed = -1;
			foreach (ShineMat shiner in uv.shiners)
				shiner.shineMat = new Material(Shader.Find("Shine"));
			Add<ArcRotateOnY>("Arc");
		});
		Host.Frames(50, 0.02f);
		// Each frame takes 0.02 * 0.4 of the speed away.
		Assert.Equal(1.335f, uv.shiners[0].shineSpeed, 2);
		Assert.Equal(-0.668f, uv.shiners[1].shineSpeed, 2);
		Assert.True(uv.shiners[0].shineTime < 1.9f);
	}

	[Fact]
	public void AUVUpdateWithoutShinersStillScrollsItsMaterials()
	{
		Material belt = new Material(Shader.Find("Belt"));
		Host.Build(delegate {
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
			UVUpdate uv = Add<UVUpdate>("UV");
			uv.uvMaterials = new[] { new UVUpdateMat { mat = belt, type = UVUpdate.UVUpdateType.ROTATE_X, timeScale = 1 } };
			uv.shineMat = new Material[0];
			uv.shiners = new ShineMat[0];
		});
		Host.Frames(10, 0.02f);
		// ROTATE_X with a time scale of 1 moves the x offset by dt each frame: 10 × 0.02 = 0.2.
		Assert.Equal(0.2f, belt.GetTextureOffset("_MainTex").x, 3);
	}
}
