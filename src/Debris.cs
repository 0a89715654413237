/*
 * A pooled piece of flying debris. CreateDebris places a mesh at a point, gives it a velocity and
 * spin, and starts the life timer inherited from Effect. CentralUpdate then moves a MotionPoint
 * under gravity and copies its position and spin onto the mesh. The piece is killed when its life
 * ends or it drops below the screen, and the mesh goes back to its CompoundMesh or is parked out
 * of view.
 */
using UnityEngine;

public class Debris : Effect{
	private MotionPoint motion;
	
	private Vector3 rotationSpeed;
	private Vector3 rotationRandom;
	private CompoundMesh meshCheck;
	private Transform mesh;
	private bool debrisAlive;
	
	/// <summary>
	/// Constant downward pull fed to the MotionPoint, whose speed is capped by terminalVelocity 30.
	/// </summary>
	private Vector3 gravity = new Vector3(0.0f,-9.0f,0);
	private Vector3 underScreenBuffer = new Vector3(0,20,0);
	
	private int checkOffScreen = 5;
	
	public int debrisIdx;
	
	void Start(){
		myTransform = transform; folder = myTransform.parent;
		
		motion = new MotionPoint();
		motion.acceleration = gravity;
		motion.terminalVelocity = 30.0f;
		
		// Drawn once per object in Start, so a pooled piece keeps the same spin factor each time
		// it is reused.
		rotationRandom = new Vector3(Random.value, Random.value, Random.value);
	}
	
	//sets up this debris in location provided 
	public Transform CreateDebris(Vector3 position, Vector3 velocity, Vector3 rotation, 
			CompoundMesh compoundIn, Transform meshIn, bool colliderOn){ 
		// Remembered so that Kill can hand the mesh back to this CompoundMesh.
		meshCheck = compoundIn;
		return CreateDebris(position, velocity, rotation, meshIn, colliderOn);
	}
	
	//sets up this debris in location provided 
	public Transform CreateDebris(Vector3 position, Vector3 velocity, Vector3 rotation, 
			Transform meshIn, bool colliderOn){ 
		if(meshIn== null)
			return null;
		SpawnInSpace(position);
		
		mesh = meshIn;
		motion.position = position;
		motion.velocity = velocity;
		// Forces the vertical velocity to be non-negative, so every piece starts moving upward;
		// e.g. a y of -4 becomes 4.
		motion.velocity.y = Mathf.Max(motion.velocity.y, -motion.velocity.y);

		mesh.position = motion.position;
		mesh.rotation = Quaternion.identity;
		rotationSpeed = new Vector3(rotationRandom.x*rotation.x , rotationRandom.x*rotation.y, rotationRandom.x*rotation.z);
		
		life.Countdown(lifeLength);
		debrisAlive = true;
		return myTransform;
	}
	
	public override void WakeUp() {

	}

	public override void CentralUpdate(float dt){
		UpdateEffect(dt);
		if(debrisAlive && !life.isRunning){
			Kill ();
			return;
		}
		
		// The counter starts at 5 and resets to 0 after each check, so the below-screen test runs
		// on every seventh update. The test point is raised by underScreenBuffer, so the piece
		// must fall 20 units lower before it is killed.
		if(checkOffScreen > 5){
			if(SharedInfo.cameraFocus.UnderScreen(motion.position + underScreenBuffer)){
				Kill();
				return;
			}
			checkOffScreen = 0;
		} else {
			checkOffScreen++;
		}
		
		
		motion.MovePoint(dt, false);
		if(mesh != null && debrisAlive && life.isRunning){
			mesh.position = motion.position;
			mesh.Rotate(rotationSpeed.x*dt, rotationSpeed.y*dt, 0);
		} else
			isAwake = false;
	}
	
	public override void Kill() {
		debrisAlive = false;
		if(meshCheck != null && mesh != null){
			meshCheck.ReturnMesh(mesh);
		} else if(mesh != null){
			// Without a CompoundMesh the mesh is parked at y = -20, with x = debrisIdx*2 so that
			// meshes from different pool slots sit apart.
			mesh.position= new Vector3(debrisIdx*2, -20.0f, 0.0f);
		}
		meshCheck = null;
		mesh = null;
		isAwake = false;
		KillEffect();
	}
}
