/*
 * Builds and fills the gate-selection grid for one level. Start registers it with StatisticTracker
 * and caches each gate's collider and the TextMesh on its first child. PopulateGateList then reads
 * saved records from StatisticTracker to show, color, label and enable each gate and the boss
 * entry. GenerateGateList instantiates gate prefabs into a fixed layout.
 */
using UnityEngine;

public class StatHelperGateList : MonoBehaviour {
	public int levelIdx = 0;
	public GameObject prefab;
	public GameObject gateParent;
	public GameObject[] gates;
	private Collider[ ] gatesCollider;

	private TextMesh[ ] star;
	public TextMesh title;
	public Material on, complete, off;

	public Collider bossCollider;
	public Renderer bossRender;
	public SetLevelInfo bossInfo;

	public int[ ] bossLevels;
	public int[ ] bossGates;
	public LoadingMenu menu;

	// Use this for initialization
	void Start () {
		StatisticTracker.gateList = this;

		if (gateParent != null) {
			gates = new GameObject[gateParent.transform.childCount];
			for (int i = 0;i < gateParent.transform.childCount;i++) {
				gates[i] = gateParent.transform.GetChild(i).gameObject;
			}
		}

		gatesCollider = new Collider[gates.Length];

		star = new TextMesh[gates.Length];
		for (int i = 0;i < gates.Length;i++) {
			star[i] = gates[i].transform.GetChild(0).GetComponent(typeof(TextMesh)) as TextMesh;
			gatesCollider[i] = gates[i].collider;
		}
	}

	/// <summary>
	/// Makes 30 gates in three columns of ten: inc % 10 picks the row and inc / 10 the column. For
	/// inc 13, row 3 and column 1 give the offset (-1, 3); inc 0 gives (-6, 7.5).
	/// </summary>
	public void GenerateGateList() {
		gates = new GameObject[30];
		
		int i = 0;
		int j = 0;
		
		for (int inc = 0; inc < gates.Length; inc++) {
				i = inc % 10;
				j = inc / 10;
				
				gates[inc] = Instantiate(prefab) as GameObject;
				gates[inc].name = "Gate List " + inc;
				gates[inc].transform.parent = transform;
				gates[inc].transform.position = transform.position +  new Vector3((j - 1) * 5 - 1, (i - 5) * -1.5f,0);
		}
	}

	public void PopulateGateList(int levelIn) {
		levelIdx = levelIn;

		for (int i = 0;i < gates.Length;i++) {
			// Gates past the level's gate count are hidden and made untouchable; with 12 gates,
			// indices 12 and up are hidden.
			if (i > StatisticTracker.numberOfGates[levelIdx] - 1) {
				gates[i].renderer.enabled = false;
				gates[i].collider.enabled = false;
				star[i].renderer.enabled = false;
			} else {
				gates[i].renderer.enabled = true;
				gates[i].collider.enabled = true;
				star[i].renderer.enabled = true;

				(gates[i].GetComponent("SetLevelInfo") as SetLevelInfo).SetInfo(StatisticTracker.LevelType.REVISIT, StatisticTracker.GetLevelScene(levelIdx), i);
				(gates[i].GetComponent("TextMesh") as TextMesh).text = "" + (i + 1);
				int s = StatisticTracker.GetGateRecord(levelIdx,i).stars.item;
				// A gate with no stars stays unclickable unless debug is on. Zero stars uses the
				// off material, one or two uses on, and three or more uses complete.
				gatesCollider[i].enabled = s > 0 || StatisticTracker.debug;
				if (s == 0) { gates[i].renderer.sharedMaterial = off; }
				else if (s == 1 || s == 2) {gates[i].renderer.sharedMaterial = on; }
				else { gates[i].renderer.sharedMaterial = complete; }

				star[i].text = StatisticTracker.GetGateStarRating(levelIdx,i);

				// In debug, two-star records over 10 seconds and three-star records under 6
				// seconds show the raw time instead of the rating.
				if (StatisticTracker.debug) {
					if ((StatisticTracker.GetGateRecord(levelIdx,i).stars.item == 2 && StatisticTracker.GetGateRecord(levelIdx,i).time.item > 10f) ||
					    (StatisticTracker.GetGateRecord(levelIdx,i).stars.item == 3 && StatisticTracker.GetGateRecord(levelIdx,i).time.item < 6f)) {
						star[i].text = " " + StatisticTracker.GetGateRecord(levelIdx,i).time.item; 
					}
				}

				(gates[i].GetComponent("UserInterfaceTouch") as UserInterfaceTouch).idx = StatisticTracker.GetLevelScene(levelIdx);
			}
		}
		title.text = StatisticTracker.GameLevelName(levelIdx);

		bossInfo.level = bossLevels[levelIn];
		(bossCollider.GetComponent("UserInterfaceTouch") as UserInterfaceTouch).idx = bossInfo.level;
		bossInfo.gate = bossGates[levelIn];

		// The boss entry is shown only when the player's saved level is past the boss level, or
		// the saved state is 2, the COMPLETE value.
		bossCollider.enabled = bossInfo.level < StatisticTracker.player.level.item || StatisticTracker.player.state.item == 2;
		bossRender.enabled = bossCollider.enabled;
	}
}
