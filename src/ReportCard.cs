/*
 * While its event runs, moves the gate report to the start marker on the first frame and passes
 * the event percent to the star-rating animation every frame.
 */
using UnityEngine;

public class ReportCard : CUMonoBehaviour {
	public RomperEvent myEvent;
	public Transform stop;
	public Transform start;
	Vector3 startPosition;
	public Transform lookAt;
	bool running;
	public Transform gateReport;
	public StatHelperComplete gateReportStat;
	
	// Use this for initialization
	void Start () {
		running = false;
		startPosition = start.position;
	}
	
	public override void WakeUp ()
	{
		isAwake = myEvent.life.isRunning;
	}
	
	public override void CentralUpdate (float dt)
	{
		if(myEvent.life.isRunning){
			if(!running){
				running = true;
				// start.position is read again here, so a marker moved since Start is honoured.
				startPosition = start.position;
				gateReport.position = startPosition;
			}
			float percent = myEvent.life.GetPercent();
			
			if(gateReportStat != null)
				gateReportStat.AnimateStarRating(percent);

		} else {
			if(running){
				running = false;
			}
		}
	}
}
