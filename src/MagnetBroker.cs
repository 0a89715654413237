/*
 * Sorts every Magnet into height buckets once, so force queries only sum magnets near the queried
 * height. Each frame it refreshes the offsets of active magnets in the player's bucket. Both force
 * queries use those offsets, together with the position passed in.
 */
using UnityEngine;

public class MagnetBroker : CUMonoBehaviour{
	Magnet[] magnets;
	
	public float levelHeight;
	public int numberOfBuckets;
	
	private int[][] heightBuckets;
	private int[] memberCount;
	private int currentBucket;
	private float bucketSize;
	
	private Magnet tmp;
	private float f_result;
	private Vector3 v_result;
	private bool diffsUpdated;
	
	// Use this for initialization
	void Start (){
		magnets = FindObjectsOfType(typeof(Magnet)) as Magnet[];
		heightBuckets = new int[numberOfBuckets][];
		memberCount = new int[numberOfBuckets];
		for(int i = 0; i < numberOfBuckets; i++){
			heightBuckets[i] = new int[magnets.Length];
			for(int j = 0; j < magnets.Length; j++){
				heightBuckets[i][j] = -1;
			}
		}
		
		// For example, a levelHeight of 100 with 10 buckets gives a bucketSize of 10.
		bucketSize = levelHeight/numberOfBuckets;
		
		for(int i = 0; i < numberOfBuckets; i++){
			for(int j = 0; j < magnets.Length; j++){
				float value = magnets[j].myTransform.position.y/bucketSize;
				// A magnet joins every bucket within 1.5 of its scaled height. At y 34, the value
				// 3.4 places it in buckets 2, 3 and 4. Rows are sized to the magnet count, so they
				// cannot overflow.
				if(Mathf.Abs(value - i) < 1.5f){
					heightBuckets[i][memberCount[i]] = j;
					memberCount[i]++;
					
				}
			}
		}
	}
	
	public override void CentralUpdate (float dt){
		diffsUpdated = false;
		if(!diffsUpdated){
			diffsUpdated = true;
			// Truncation maps heights just below zero to bucket 0; heights outside the bucket
			// range skip the update.
			currentBucket = (int)(SharedInfo.mainPlayer.y/bucketSize);
			if(currentBucket >= memberCount.Length || currentBucket < 0)
				return;
			for(int i = 0; i < memberCount[currentBucket]; i++){
				tmp = magnets[heightBuckets[currentBucket][i]]; 
				if(tmp.isActive){
					tmp.updateDiffs(SharedInfo.mainPlayer);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns zero outside the bucketed range. The direction tests rely on offsets last computed
	/// from the player's position in CentralUpdate.
	/// </summary>
	public Vector3 GetClosestForce(Vector3 position, Vector3 velocity){
		v_result = Vector3.zero;
		currentBucket = (int)(position.y/bucketSize);
		if(currentBucket >= memberCount.Length || currentBucket < 0)
			return v_result;
		for(int i = 0; i < memberCount[currentBucket]; i++){
			tmp = magnets[heightBuckets[currentBucket][i]]; 
			if(tmp.isActive){
				v_result.y += tmp.GetYForce(position, velocity);
				v_result.x += tmp.GetXForce(position, velocity);
			}
		}
		return v_result;
	}
	
	public float GetClosestYForce(Vector3 position, Vector3 velocity){
		f_result = 0;
		
		currentBucket = (int)(position.y/bucketSize);
		if(currentBucket >= memberCount.Length || currentBucket < 0)
			return f_result;
		
		for(int i = 0; i < memberCount[currentBucket]; i++){
			tmp = magnets[heightBuckets[currentBucket][i]]; 
			if(tmp.isActive){
				f_result += tmp.GetYForce(position, velocity);
			}
			
		}
		
		return f_result;
	}
}
