/*
 * Controls an enemy soldier through legacy Animation clips and a CharacterController. Awake sorts
 * clip names into lists and records the start pose, Start picks one random clip per list, and
 * Update chooses each frame between shooting at the player, watching a lost player until five
 * seconds pass, and idle, wandering or route-walking movement. While shooting, a soldier freezes
 * nearby soldiers that have not detected the player and unfreezes those farther away, through
 * their CanSoldierMove flag. FncFireEnemyBullet spawns the bullets, and FncReset returns the
 * soldier to its starting state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picks the undetected behaviour in Update: Patrol wanders or walks EnemyRoute, Stationary stays
/// in place turning toward random targets.
/// </summary>
public enum EnemyType {
	Patrol,
	Stationary
}

public class EnemyState {
	public const int PlayerUndetected = 0;
	public const int SoldierWarned = 1;
	public const int PlayerDetected = 2;
}

public class EnemyMarine : MonoBehaviour
{
	#region VARIABLES
	
	public Transform Myself;
	public bool IsSoldierAlive = true;
	public bool CanSoldierMove = true;
	public bool IsPlayerDetected;
	public bool IsSoldierWarned;
	public bool IsPlayerLost;
	public GameObject EnemyRoute;
	public EnemyType UnitType;
	public GameObject Bullet;
	public GameObject EnemyBulletSpawner;
	public float LifeTimeBullet;
	public float PlayerDetectDistance = 50.0f;
	public float ComradeWarnDistance = 10.0f;
	public AudioClip[] footstepSound;
	/// <summary>
	/// Point the soldier turns and walks toward; its height is overwritten with the soldier's own
	/// before each turn so turning stays horizontal.
	/// </summary>
	public Vector3 targetPosition;
	public Vector2 Offset = Vector2.zero;
	/// <summary>
	/// Counts calls, not seconds, until the next random wander target; zero or less picks a new
	/// one.
	/// </summary>
	public int timethink =0;
	/// <summary>
	/// Wander mode chosen together with the target: 0 walks, 1 stands idle.
	/// </summary>
	public int AnimationState = 0;
	/// <summary>
	/// Each axis of a bullet's spread is a random int from -Spread to Spread - 1, later scaled by
	/// 0.001.
	/// </summary>
	public int Spread = 10;

	private GameObject player;
	private GameObject[] enemySoldiers;
	private Animation animation;
	private CharacterController characterController;
	private bool isGrounded;
	private List<string> idleAnims = new List<string>(); 
	private List<string> walkAnims = new List<string>();  
	private List<string> runAnims = new List<string>(); 
	private List<string> crouchIdleAnims = new List<string>(); 
	private List<string> fireAnims = new List<string>(); 
	private float distanceFromPlayer;
	private bool isShootingOn = true;
	private float timeSincePlayerLastSeen;
	private int soldierWarnState;
	private Vector3 startPos;
	private Quaternion startRot;
	private float startSpeed;
	private int curPathPoint;

	private int randIdleAnim;
	private int randWalkAnim;
	private int randRunAnim;
	private int randCrouchIdleAnim;
	private int randFireAnim;
	private float fallvelocity = 0;
	private Vector3 moveDirection = Vector3.zero;

	public float GravityMult = 1.0f;
	//Slip = Gesekan, Controller Speed Menggelinding atau mencapai target
	public float Slip = 10.0f;
	public float Speed = 2.0f;
	public float DistanceToGround = 0.1f;

	#endregion
	
	#region UNITY FUNCTIONS
	
	void Awake () {
		// Matching is by substring, so one clip can land in several lists; a clip whose name holds
		// Crouch Idle goes into both idleAnims and crouchIdleAnims.
		foreach (AnimationState state in GetComponent<Animation>()) {
			if (state.name.Contains ("Idle"))
				idleAnims.Add (state.name);
			if (state.name.Contains ("Walk"))
				walkAnims.Add (state.name);
			if (state.name.Contains ("Run"))
				runAnims.Add (state.name);
			if (state.name.Contains ("Crouch Idle"))
				crouchIdleAnims.Add (state.name);
			if (state.name.Contains ("Firing1"))
				fireAnims.Add (state.name);
		}

		startPos = transform.position;
		startRot = transform.rotation;
		startSpeed = Speed;
		timethink =0;
		player = GameObject.FindGameObjectWithTag("Player");
	}

	void Start() {
		if(Myself == null)
			Myself = gameObject.transform;

		characterController = GetComponent<CharacterController>();
		animation = GetComponent<Animation>();
		// Each index is in range when its list has clips; an empty list gives 0, and idleAnims is
		// read at once, so at least one clip named with Idle is required.
		randIdleAnim = Random.Range(0, idleAnims.Count);
		randWalkAnim = Random.Range(0, walkAnims.Count);
		randRunAnim = Random.Range(0, runAnims.Count);
		randCrouchIdleAnim = Random.Range(0, crouchIdleAnims.Count);
		randFireAnim = Random.Range(0, fireAnims.Count);
		
		animation.PlayQueued(idleAnims[randIdleAnim]);
	}

	void Update () {
		if (IsSoldierAlive) {
			if (IsPlayerDetected) {
				// A lost player is watched for five seconds of accumulated frame time, then
				// detection drops; LookForPlayer has left CanSoldierMove false, so the soldier
				// then idles until WarnOtherSoldiers or FncReset sets it true.
				if (IsPlayerLost) {
					LookForPlayer();
					timeSincePlayerLastSeen += Time.deltaTime;
					if (timeSincePlayerLastSeen > 5.0f) {
						timeSincePlayerLastSeen = 0;
						IsPlayerDetected = false;
					}
				} 
				else {
					PlayerDetected();
				}
			} 
			else if(!IsSoldierWarned){
				// This movement runs only while the player is undetected and IsSoldierWarned is
				// false; a warned soldier that has not detected the player does nothing here.
				if (UnitType == EnemyType.Patrol) {
					if (CanSoldierMove) {
						if (EnemyRoute == null) {
							UpdateOrg();
						}
						else {
							UpdateFollowPath();
						}
					} 
					else {
						animation.CrossFade(idleAnims[randIdleAnim], 0.3f);
						moveDirection = Vector3.zero;
					}
				}
				else {
					if (CanSoldierMove) {
						UpdateStationary();
					} 
					else {
						animation.CrossFade(idleAnims[randIdleAnim], 0.3f);
						moveDirection = Vector3.zero;
					}
				}
			}
		}
	}

	void UpdateBody () {
		if (IsSoldierAlive) {
			switch (soldierWarnState) {
				case EnemyState.PlayerUndetected:
					UpdatePlayerUndetected();
				break;
				case EnemyState.SoldierWarned:
					UpdateSoldierWarned();
				break;
				case EnemyState.PlayerDetected:
					UpdatePlayerDetected();
				break;
			}
		}
	}

	void UpdateOrg () {
		if (timethink <= 0) {
			// The new target has integer x and z from -200 to 199, the think time is 100 to 499
			// calls, and the mode is 0 or 1.
			targetPosition = new Vector3(Random.Range(-200, 200), 0.0f, Random.Range(-200, 200));
			timethink = Random.Range(100, 500);
			AnimationState = Random.Range(0, 2);
		} else {
			timethink--;
		}
	
		isGrounded = GroundChecking ();
		targetPosition.y = this.transform.position.y;
	
		//MOVE ROTATION
		Quaternion rotation = Quaternion.LookRotation ((targetPosition - transform.position).normalized);
		// Turning closes deltaTime times 5 of the gap each frame, about 10% at 50 frames per
		// second.
		transform.rotation = Quaternion.Lerp (transform.rotation, rotation, Time.deltaTime * 5.0f);
	
		switch (AnimationState) {
			//Walk
			case 0:
				animation.CrossFade (walkAnims [randWalkAnim], 0.3f);
				Vector3 targetDirection = (this.targetPosition - transform.position).normalized;
				moveDirection = Vector3.Lerp (moveDirection, targetDirection, Time.deltaTime * Slip);
				break;
			//Idle
			case 1:
				animation.CrossFade (idleAnims [randIdleAnim], 0.3f);
				moveDirection = Vector3.zero;
				break;
		}
		// Vertical motion comes only from fallvelocity, which drops by 90 times GravityMult per
		// second while airborne; like the horizontal part it is multiplied by Speed in Move.
		moveDirection.y = fallvelocity;
	
	
		characterController.Move (moveDirection * Speed * Time.deltaTime);
		if (!isGrounded)
			fallvelocity -= 90 * GravityMult * Time.deltaTime;
	}

	void UpdatePlayerUndetected () {
		if (UnitType == EnemyType.Patrol) {
			if (CanSoldierMove) {
				if (EnemyRoute == null) {
					UpdateOrg();
				}
				else {
					UpdateFollowPath();
				}
			} 
			else {
				animation.CrossFade(idleAnims[randIdleAnim], 0.3f);
				moveDirection = Vector3.zero;
			}
		}
		else if (UnitType == EnemyType.Stationary) {
			if (CanSoldierMove) {
				UpdateStationary();
			} 
			else {
				animation.CrossFade(idleAnims[randIdleAnim], 0.3f);
				moveDirection = Vector3.zero;
			}
		}
	}

	void UpdateSoldierWarned () {
		LookForPlayer();
		timeSincePlayerLastSeen += Time.deltaTime;
		if (timeSincePlayerLastSeen > 5.0f) {
			timeSincePlayerLastSeen = 0;
			IsPlayerDetected = false;
		}
	}

	void UpdatePlayerDetected () {
		PlayerDetected();
	}

	/// <summary>
	/// Walks the child points of EnemyRoute in order, as UpdateOrg walks to its target. Within 1.0
	/// of a point on the XZ plane it heads for the next, and after the last for the first again.
	/// </summary>
	void UpdateFollowPath () {
		Transform point = EnemyRoute.transform.GetChild(curPathPoint);
		// At most one point is passed per frame; the route needs at least one child, and
		// curPathPoint must stay below its child count.
		if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(point.position.x, 0, point.position.z)) <= 1.0f) {
			curPathPoint = (curPathPoint + 1) % EnemyRoute.transform.childCount;
		}
		targetPosition = EnemyRoute.transform.GetChild(curPathPoint).position;

		isGrounded = GroundChecking ();
		targetPosition.y = this.transform.position.y;

		//MOVE ROTATION
		Quaternion rotation = Quaternion.LookRotation ((targetPosition - transform.position).normalized);
		transform.rotation = Quaternion.Lerp (transform.rotation, rotation, Time.deltaTime * 5.0f);

		animation.CrossFade (walkAnims [randWalkAnim], 0.3f);
		moveDirection = Vector3.Lerp (moveDirection, (targetPosition - transform.position).normalized, Time.deltaTime * Slip);
		moveDirection.y = fallvelocity;

		characterController.Move (moveDirection * Speed * Time.deltaTime);
		if (!isGrounded)
			fallvelocity -= 90 * GravityMult * Time.deltaTime;
	}
	
	void UpdateStationary () {
		if (timethink <= 0) {
			targetPosition = new Vector3(Random.Range(-200, 200), 0.0f, Random.Range(-200, 200));
			timethink = Random.Range(100, 500);
			// Random.Range(1, 2) always returns 1, so stationary soldiers never walk; they only
			// turn toward each new random target.
			AnimationState = Random.Range(1, 2);
		} else {
			timethink--;
		}
		
		isGrounded = GroundChecking ();
		targetPosition.y = this.transform.position.y;
		
		//MOVE ROTATION
		Quaternion rotation = Quaternion.LookRotation ((targetPosition - transform.position).normalized);
		transform.rotation = Quaternion.Lerp (transform.rotation, rotation, Time.deltaTime * 5.0f);
		
		switch (AnimationState) {
			//Walk
			case 0:
				animation.CrossFade (walkAnims [randWalkAnim], 0.3f);
				Vector3 targetDirection = (this.targetPosition - transform.position).normalized;
				moveDirection = Vector3.Lerp (moveDirection, targetDirection, Time.deltaTime * Slip);
				break;
			//Idle
			case 1:
				animation.CrossFade (idleAnims [randIdleAnim], 0.3f);
				moveDirection = Vector3.zero;
				break;
		}
		moveDirection.y = fallvelocity;
		
		
		characterController.Move (moveDirection * Speed * Time.deltaTime);
		if (!isGrounded)
			fallvelocity -= 90 * GravityMult * Time.deltaTime;
	}

	void OnDrawGizmos () {
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, ComradeWarnDistance);
	}
	#endregion
	
	#region CUSTOM FUNCTIONS
	
	/// <summary>
	/// Needs a Collider; when the controller does not report ground, a ray from the collider's
	/// center probes DistanceToGround + 0.1 downward, 0.2 with the default, so it only finds the
	/// floor when the center is that close to it.
	/// </summary>
	public bool GroundChecking () {
		if (GetComponent<Collider>()) {
			if(characterController.isGrounded) return true;

			RaycastHit hit;
			if (Physics.Raycast (GetComponent<Collider>().bounds.center, -Vector3.up, out hit, 
				DistanceToGround + 0.1f)) 
				return true;
		}
		return false;
	}

	private void PlayerDetected () {
		ShootAtPlayer();
		WarnOtherSoldiers();
	}

	private void WarnOtherSoldiers () {
		// Every object tagged Enemy is searched for on each call, which is every frame while this
		// soldier sees the player.
		enemySoldiers = GameObject.FindGameObjectsWithTag("Enemy");
		for (int i = 0; i < enemySoldiers.Length; i++) {
			if(enemySoldiers[i] != gameObject) {
				float dist = Vector3.Distance(this.transform.position, enemySoldiers[i].transform.position);
				Debug.Log("Warned " + dist);
				// Nearby soldiers that have not detected the player turn to face it and freeze;
				// each soldier outside the radius is unfrozen, even one another soldier froze.
				if(dist < ComradeWarnDistance) {
					Debug.Log("Warned " + enemySoldiers[i].name);
					if (enemySoldiers[i].GetComponent<EnemyMarine>() != null) {
						if (!enemySoldiers[i].GetComponent<EnemyMarine>().IsPlayerDetected) {
							enemySoldiers[i].transform.LookAt(player.transform.position);
							enemySoldiers[i].GetComponent<EnemyMarine>().CanSoldierMove = false;
							Debug.Log("Warned Player no: " + enemySoldiers[i].name);
						}
					}
				} 
				else {
					if (enemySoldiers[i].GetComponent<EnemyMarine>() != null) {
						enemySoldiers[i].GetComponent<EnemyMarine>().CanSoldierMove = true;
					}
				}
			}
		}
	}

	private void TakeCover () {
		if(gameObject.tag == "Enemy") {
			targetPosition = GameObject.Find("Sphere (1)").transform.position;
		}
		if(gameObject.name == "US Marine_Low-Prefab") {
			targetPosition = GameObject.Find("Sphere (2)").transform.position;
		}
		
		if(Vector3.Distance(transform.position, targetPosition) > 1.0f) {
		    isGrounded = GroundChecking ();
			this.targetPosition.y = this.transform.position.y;

    		//MOVE ROTATION
    		Quaternion rotation = Quaternion.LookRotation ((this.targetPosition - transform.position).normalized);
    		transform.rotation = Quaternion.Lerp (transform.rotation, rotation, Time.deltaTime * 5.0f);				
    		animation.CrossFade(runAnims[randRunAnim], 0.3f);

    		Vector3 targetDirection = (this.targetPosition - transform.position).normalized;
    		moveDirection = Vector3.Lerp (moveDirection, targetDirection, Time.deltaTime * Slip);		   
    		moveDirection.y = fallvelocity;
    		characterController.Move (moveDirection * Speed * 3.0f * Time.deltaTime);
    		if (!isGrounded)
    			fallvelocity -= 90 * GravityMult * Time.deltaTime;
		}
		else {
			ShootAtPlayer();
		}
	}

	private void ShootAtPlayer () {
			transform.LookAt(player.transform.position);
			EnemyBulletSpawner.transform.LookAt(player.transform.position);
			
			// isShootingOn lets the fire clip start once, at a tenth of normal speed; later calls
			// only re-aim until FncReset sets the flag again.
			if(isShootingOn) {
				isShootingOn = false;
				animation.CrossFade(fireAnims[randFireAnim], 0.3f);
				animation[fireAnims[randFireAnim]].speed = 0.1f;
			}

			// No Move runs on this path, so zeroing moveDirection only makes the next movement
			// start from rest.
			moveDirection = Vector3.zero;
	}

	private void LookForPlayer () {
		transform.LookAt(player.transform.position);
		// The first child turns as well, so the soldier must have at least one child.
		transform.GetChild(0).LookAt(player.transform.position);
		CanSoldierMove = false;
	}

	public void FncFireEnemyBullet () {
		// Unity's implicit bool check on Bullet skips firing when no prefab is assigned.
		if (Bullet) {
			GameObject bulletSpawned = (GameObject)Instantiate(Bullet, EnemyBulletSpawner.transform.position, EnemyBulletSpawner.transform.rotation);
			// With Spread 10 and zero Offset each axis adds between -0.01 and 0.009 to the unit
			// forward vector, about half a degree of tilt per axis; assigning forward normalizes
			// the result.
			bulletSpawned.transform.forward = EnemyBulletSpawner.transform.forward + 
			                                 new Vector3(Random.Range(-Spread, Spread) + Offset.x, Random.Range(-Spread, Spread) + Offset.y, Random.Range(-Spread, Spread)) * 0.001f;
			
			Destroy(bulletSpawned, LifeTimeBullet);
		}
	}

	public void FncReset () {
		// Requires a bl_MiniMapItem component on the same object.
		GetComponent<bl_MiniMapItem>().FncCreateIcon();

		timethink = 0;
		this.transform.position = startPos;

		this.transform.rotation = startRot;
		Speed = startSpeed;
		timethink = 0;
		IsSoldierAlive = true;
		IsPlayerDetected = false;
		CanSoldierMove = true;
		isShootingOn = true;
		IsPlayerLost = false;
		timethink = 0;
		curPathPoint = 0;

		// With timethink at zero this call picks a fresh wander target and mode and applies one
		// step of movement.
		UpdateOrg ();
	}
	
	#endregion
}
