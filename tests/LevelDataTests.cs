/*
 * Captures a folder's GetLevelData items into primitives and restores them through CopyData,
 * checking that each restored item keeps its name, position, scale and behaviour data. The static
 * helpers share one scene: Prefab registers library objects through Host.Prefab, Item places named
 * items under a folder, Point makes target transforms, and Loader joins a folder to a prefab
 * library. Each test builds inside Host.Build, calls GetPrimitive on a loader or on AllLevelsData,
 * then passes that result to CopyData and reads the folder's children back. Items are matched to
 * library prefabs by the prefabType string.
 */
using UnityEngine;
using Xunit;

/// <summary>J30 level data capture and restore.</summary>
public class LevelDataTests : Game
{
	/// <summary>A prefab asset: a GameObject with GetLevelData of that type, kept out of the scene.</summary>
	static GameObject Prefab(string name, System.Type dataType)
	{
		GameObject go = new GameObject(name);
		GetLevelData get = go.AddComponent<GetLevelData>();
		// The prefab's own prefabType is its name, so an item's prefabType string such as "Crate"
		// must equal a library object's name for the item to come back on restore.
		get.prefabType = name;
		// A null dataType gives a plain prefab whose levelData stays unset, which the first test
		// relies on when it expects a null primitive for the captured crate.
		if (dataType != null)
			get.levelData = (LevelDataBehavior)go.AddComponent(dataType);
		Host.Prefab(go);
		return go;
	}

	static GetLevelData Item(GameObject folder, string name, string prefabType, Vector3 position, Vector3 scale)
	{
		// World position and scale are set before parenting; assigning transform.parent keeps the
		// world pose, and the folders sit at the origin, so world and local values match in the
		// asserts.
		GetLevelData get = Add<GetLevelData>(name);
		get.prefabType = prefabType;
		get.transform.position = position;
		get.transform.localScale = scale;
		get.transform.parent = folder.transform;
		return get;
	}

	static Transform Point(GameObject folder, Vector3 local)
	{
		Transform t = new GameObject("Point").transform;
		t.parent = folder.transform;
		// localPosition is set after parenting, so a point's world position is its folder offset
		// plus this value; with folders at the origin the captured target equals the given vector.
		t.localPosition = local;
		return t;
	}

	static LevelLoaderData Loader(string name, GameObject folder, params GameObject[] library)
	{
		LevelLoaderData level = Add<LevelLoaderData>(name);
		// Fixed values, so the restore test can check that the level number and name travel inside
		// the primitive.
		level.levelNum = 3;
		level.levelName = "Forest";
		level.myFolder = folder;
		level.prefabLibrary = library;
		return level;
	}

	[Fact]
	public void CapturedItemsAreRestoredInPlace()
	{
		GameObject items = new GameObject("Items");
		LevelLoaderData level = null;
		GetLevelData crateA = null;
		Host.Build(delegate {
			level = Loader("Level", items, Prefab("Crate", null));
			crateA = Item(items, "Crate A", "Crate", new Vector3(1, 2, 0), new Vector3(2, 2, 2));
			Item(items, "Box B", "Crate", new Vector3(6, 8, 0), Vector3.one);
			Item(items, "Odd", "Barrel", new Vector3(0, 0, 0), Vector3.one);
		});
		// The snapshot lists items in child order and includes "Odd" even though no library prefab
		// is named "Barrel"; it is only dropped on restore.
		LevelLoaderPrimitive snap = level.GetPrimitive() as LevelLoaderPrimitive;
		Assert.Equal(3, snap.levelNum);
		Assert.Equal("Forest", snap.levelName);
		Assert.Equal(new[] { "Crate A", "Box B", "Odd" }, System.Array.ConvertAll(snap.levelItems, i => i.gameObject.name));
		Assert.Null(snap.levelItems[0].primitive);

		// Moving the crate after the capture proves CopyData uses the captured (1, 2, 0), not the
		// live position.
		crateA.transform.position = new Vector3(9, 9, 0);
		level.CopyData(snap);

		// The old items are gone; each item whose prefab is in the library comes back, the barrel not.
		Assert.True(crateA == null);
		Assert.Equal(2, items.transform.childCount);
		Transform a = items.transform.GetChild(0), b = items.transform.GetChild(1);
		Assert.Equal("Crate A", a.name);
		Assert.Equal(new Vector3(1, 2, 0), a.position);
		Assert.Equal(new Vector3(2, 2, 2), a.localScale);
		Assert.Equal("Box B", b.name);
		Assert.Equal(new Vector3(6, 8, 0), b.position);
	}

	static string[] Names(GameObject folder)
	{
		return System.Array.ConvertAll(folder.GetComponentsInChildren<GetLevelData>(), get => get.name);
	}

	[Fact]
	public void TwoLoadersEachRestoreOnlyTheirOwnItems()
	{
		GameObject cliffs = new GameObject("Cliffs"), yard = new GameObject("Yard");
		AllLevelsData all = null;
		Host.Build(delegate {
			// Both loaders share one library, yet each restore fills only its own folder: Cliffs
			// keeps two items and Yard one.
			GameObject[] library = { Prefab("Rock", null), Prefab("Tree", null) };
			all = Add<AllLevelsData>("All");
			all.load = new[] { Loader("Cliffs", cliffs, library), Loader("Yard", yard, library) };
			Item(cliffs, "Rock 1", "Rock", new Vector3(1, 1, 0), Vector3.one);
			Item(cliffs, "Tree 1", "Tree", new Vector3(2, 1, 0), Vector3.one);
			Item(yard, "Tree 9", "Tree", new Vector3(9, 1, 0), Vector3.one);
		});
		all.CopyData(all.GetPrimitive());
		Assert.Equal(new[] { "Rock 1", "Tree 1" }, Names(cliffs));
		Assert.Equal(new[] { "Tree 9" }, Names(yard));
	}

	[Fact]
	public void PatrolPistonAndCannonDataSurviveARestoreIntoAnEmptyFolder()
	{
		GameObject items = new GameObject("Items"), empty = new GameObject("Empty");
		LevelLoaderData source = null, target = null;
		AllLevelsData all = null;
		Host.Build(delegate {
			GameObject[] library = { Prefab("Patrol", typeof(PatrolScript)), Prefab("Piston", typeof(Piston)), Prefab("Cannon", typeof(Cannon)) };
			source = Loader("Source", items, library);
			target = Loader("Target", empty, library);
			all = Add<AllLevelsData>("All");
			// Only the target loader is registered, so the snapshot built from the source loader
			// is applied to the empty folder, not to the one it was taken from.
			all.load = new[] { target };

			PatrolScript patrol = Item(items, "Patrol 1", "Patrol", new Vector3(2, 3, 0), Vector3.one).gameObject.AddComponent<PatrolScript>();
			patrol.GetComponent<GetLevelData>().levelData = patrol;
			// Speeds and targets are set on the live components so GetPrimitive has values that
			// differ from a freshly added prefab component.
			patrol.data = new PatrolScriptPrimitive();
			patrol.data.patrolSpeed = 4;
			patrol.patrolPoints = new[] { Point(items, new Vector3(1, 0, 0)), Point(items, new Vector3(1, 5, 0)) };

			Piston piston = Item(items, "Piston 1", "Piston", new Vector3(5, 0, 0), Vector3.one).gameObject.AddComponent<Piston>();
			piston.GetComponent<GetLevelData>().levelData = piston;
			piston.data = new PistonPrimitive();
			piston.data.pushSpeed = 12;
			piston.startTarget = Point(items, new Vector3(5, 0, 0));
			piston.endTarget = Point(items, new Vector3(5, 6, 0));

			Cannon cannon = Item(items, "Cannon 1", "Cannon", new Vector3(8, 1, 0), Vector3.one).gameObject.AddComponent<Cannon>();
			cannon.GetComponent<GetLevelData>().levelData = cannon;
			cannon.data = new CannonPrimitive();
			cannon.data.ballSpeed = 7;
			cannon.startTarget = Point(items, new Vector3(0, 9, 0));
			cannon.switchTargets = new[] { Point(items, new Vector3(3, 3, 0)) };
		});
		// The AllLevelsPrimitive is assembled by hand with one entry, the source's capture.
		AllLevelsPrimitive snap = new AllLevelsPrimitive();
		snap.levels = new[] { source.GetPrimitive() as LevelLoaderPrimitive };
		all.CopyData(snap);

		// Each item comes back under the folder, with its targets made beside it.
		Assert.Equal(3, empty.GetComponentsInChildren<GetLevelData>().Length);
		PatrolScript patrolCopy = empty.GetComponentsInChildren<PatrolScript>()[0];
		Piston pistonCopy = empty.GetComponentsInChildren<Piston>()[0];
		Cannon cannonCopy = empty.GetComponentsInChildren<Cannon>()[0];
		Assert.Equal("Patrol 1", patrolCopy.name);
		Assert.Equal(new Vector3(2, 3, 0), patrolCopy.transform.position);

		PatrolScriptPrimitive patrolData = patrolCopy.GetPrimitive() as PatrolScriptPrimitive;
		Assert.Equal(4, patrolData.patrolSpeed);
		// Patrol points are stored as world positions, so the restored copy reports vectors rather
		// than transforms.
		Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(1, 5, 0) }, patrolData.patrolPoints);
		PistonPrimitive pistonData = pistonCopy.GetPrimitive() as PistonPrimitive;
		Assert.Equal(12, pistonData.pushSpeed);
		Assert.Equal(new Vector3(5, 6, 0), pistonData.endTarget);
		// The cannon takes the captured data, not its prefab's: the ball speed and both targets.
		CannonPrimitive cannonData = cannonCopy.GetPrimitive() as CannonPrimitive;
		Assert.Equal(7, cannonData.ballSpeed);
		Assert.Equal(new Vector3(0, 9, 0), cannonData.startTarget);
		Assert.Equal(new[] { new Vector3(3, 3, 0) }, cannonData.switchTargets);
	}
}
