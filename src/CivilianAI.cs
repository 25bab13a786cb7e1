/*
 * Moves a civilian along the child transforms of a route, turning and steering with smooth
 * interpolation and moving through a CharacterController. Awake gives it a random material, Start
 * copies the route's children once into pathPoints, and each Update steers toward the current
 * point and writes the animation code to the Animator. Other code can change the animation code
 * and, for running, the speed.
 */
using UnityEngine;

/// <summary>
/// Integer codes written to the Animator parameter CivilianAnimState.
/// </summary>
public class CivilianAnimations {
	public static int Idle = 0;
	public static int Walk = 1;
	public static int Run = 2;
}

public class CivilianAI : MonoBehaviour {
	
	//VARIABLES
	public Transform CivilianRoute;
	public Material[] CivilianMaterials;

	private Animator animator;
	private CharacterController characterController;
	private int civilianAnimState = CivilianAnimations.Idle;

	private Vector3 moveDirection = Vector3.zero;
	private Transform[] pathPoints;
	
	private int curPathPoint;
	private int nextWayPoint = 0;

	public float DistFromTargetWayPoint = 1.0f;
	public float WalkSpeed = 1.5f;
	public float RunSpeed = 3.0f;
	public float Speed;
	public float Slip = 10.0f;
	public bool RespawnInsteadLoopWalking;
	
	void Awake () {
		// Requires a non-empty CivilianMaterials and a Renderer on the first child; the int
		// overload of Random.Range excludes its upper bound, so each index is valid.
		transform.GetChild(0).GetComponent<Renderer>().material = CivilianMaterials[UnityEngine.Random.Range(0, CivilianMaterials.Length)];
		animator = GetComponent<Animator>();
		characterController = GetComponent<CharacterController>();
	}

	// Use this for initialization
	void Start () {
		if(CivilianRoute != null) {
			GetPathPoints();
			civilianAnimState = CivilianAnimations.Walk;
		}
		else {
			civilianAnimState = CivilianAnimations.Idle;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (animator != null && CivilianRoute != null) {
			UpdateFollowPathSmoothRot();
		}
	}

	void GetPathPoints () {
		pathPoints = new Transform[CivilianRoute.childCount];
		for (int i = 0; i < pathPoints.Length; i++) {
			pathPoints[i] = CivilianRoute.GetChild(i);
		}
	}

	void UpdateFollowPathSmoothRot () {
		// The target is read before the arrival check, so on the frame a point is reached the
		// civilian still steers toward it, and the next point takes over on the following frame.
		Vector3 pos = new Vector3 (pathPoints [curPathPoint].position.x, 0, pathPoints [curPathPoint].position.z);
		pos.y = transform.position.y;
		Quaternion rotation = Quaternion.LookRotation ((pos - transform.position).normalized);
		// With Slip 10 and a 0.02 s frame, each frame closes 20% of the gap to the target
		// rotation; moveDirection blends the same way.
		transform.rotation = Quaternion.Lerp (transform.rotation, rotation, Time.deltaTime * Slip);

		if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(pathPoints [curPathPoint].position.x, 0, pathPoints [curPathPoint].position.z)) <= DistFromTargetWayPoint) {
			curPathPoint++;
			if (curPathPoint >= pathPoints.Length) {
				curPathPoint = 0;

				// After the last point the index wraps to the first; with respawn on, the civilian
				// also jumps to that point with a new random material.
				if (RespawnInsteadLoopWalking) {
					gameObject.transform.GetChild(0).GetComponent<Renderer>().material = CivilianMaterials[UnityEngine.Random.Range(0, CivilianMaterials.Length)];
					gameObject.transform.position = pathPoints[curPathPoint].position;
				}
			}
		}

		Vector3 targetDirection = (pos - transform.position).normalized;
		moveDirection = Vector3.Lerp (moveDirection, targetDirection, Time.deltaTime * Slip);
		characterController.Move (moveDirection * Speed * Time.deltaTime);

		animator.SetInteger("CivilianAnimState", civilianAnimState);
	}

	void UpdateFollowPathInstantRot () {
		transform.LookAt(CivilianRoute.GetChild(nextWayPoint));
		transform.Translate (Vector3.forward * Speed * Time.deltaTime);

		animator.SetInteger("CivilianAnimState", civilianAnimState);
		
		float dist = Vector3.Distance(transform.position, CivilianRoute.GetChild(nextWayPoint).position);
		if(dist  < DistFromTargetWayPoint) {
			nextWayPoint++;
		}
		if(nextWayPoint >= CivilianRoute.childCount) {
			nextWayPoint = 0;
		}
	}

	public void FncCivilianAnimState(int animState) {
		civilianAnimState = animState;

		// Only the run code changes Speed; other codes leave it as it is.
		if(civilianAnimState == CivilianAnimations.Run) {
			Speed = RunSpeed;
		}
	}
}
