/*
 * Checks the scripts against the stub engine by building objects through GameplayScene, stepping
 * Engine.Frames with fixed time steps and asserting positions, flags, clips and counts. Because
 * the constructor reloads the scene, each test sees only the objects it builds itself. Elapsed
 * time is always frames times step, and most thresholds below follow from those products.
 * Positions are compared with Near, using a distance tolerance instead of exact float equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's scene is global, as Unity's is: the tests run one at a time, each from an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
	public ScriptTests () {
		// xUnit builds a new instance for every test, so this clears the global object list before
		// each one.
		SceneManager.LoadScene("S1_GamePlay");
	}

	private static void Near (Vector3 expected, Vector3 actual, float tolerance = 0.01f) {
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");
	}

	/// <summary>
	/// A marine counts as idle with either the standing or the crouching idle clip.
	/// </summary>
	private static bool Idles (EnemyMarine marine) => marine.GetComponent<Animation>().IsPlaying("Idle") || marine.GetComponent<Animation>().IsPlaying("Crouch Idle");

	/// <summary>Steps frames of 0.05 s and lists the route points the walker comes within 1.0 of on the XZ plane, in order.</summary>
	private static List<int> PointsReached (Transform walker, Transform route, int frames) {
		List<int> reached = new List<int>();
		for (int frame = 0; frame < frames; frame++) {
			Engine.Frames(1, 0.05f);
			for (int i = 0; i < route.childCount; i++) {
				Vector3 offset = route.GetChild(i).position - walker.position;
				// Height is ignored, so a walker standing above a point still reaches it.
				offset.y = 0;
				// A point is added only when it differs from the last one added, so lingering near
				// a point counts once. Coming back after others counts again, as in 0, 1, 2, 0.
				if (offset.magnitude <= 1.0f && (reached.Count == 0 || reached[^1] != i)) {
					reached.Add(i);
				}
			}
		}
		return reached;
	}

	[Fact]
	public void AdvertPanelShowsTheAdOncePerEnableThenHidesAndLoadsTheNamedScene () {
		UiManager ui = GameplayScene.Ui();
		AdvertLoadingHandler panel = GameplayScene.AdvertPanel(null);
		Engine.Frames(15, 0.1f);
		// After 1.5 s no ad has been shown yet.
		Assert.Equal(0, ui.Interstitial.ShowCount);
		Engine.Frames(10, 0.1f);
		// By 2.5 s the ad has been shown once.
		Assert.Equal(1, ui.Interstitial.ShowCount);
		Assert.True(panel.gameObject.activeSelf);
		Engine.Frames(6, 0.1f);
		Assert.False(panel.gameObject.activeSelf);
		// By 3.1 s the panel has hidden itself; with no scene named, the scene stays unchanged.
		Assert.Equal("S1_GamePlay", SceneManager.GetActiveScene().name);

		panel.FncLoadScene("S2_Menu");
		// Re-activating the panel runs its OnEnable again, which starts a second ad cycle toward
		// S2_Menu.
		panel.gameObject.SetActive(true);
		Engine.Frames(25, 0.1f);
		Assert.Equal(2, ui.Interstitial.ShowCount);
		Engine.Frames(6, 0.1f);
		Assert.Equal("S2_Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void HidingTheAdvertPanelEarlyLoadsTheSceneOnce () {
		UiManager ui = GameplayScene.Ui();
		AdvertLoadingHandler panel = GameplayScene.AdvertPanel("S2_Menu");
		Engine.Frames(1, 0.1f);
		// Hiding after 0.1 s loads the scene at once, before any ad is due.
		panel.FncHidePnlAdvert();
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal("S2_Menu", SceneManager.GetActiveScene().name);
		// The new scene has no SceneFader: a second load would throw.
		panel.FncHidePnlAdvert();
		Assert.Equal(0, ui.Interstitial.ShowCount);
	}

	[Fact]
	public void ActionCameraIsTheOnlyOneOnAndSitsBesideThePlayer () {
		FPSController player = GameplayScene.Player(new Vector3(10, 0, 5));
		BulletCustomFollow action = GameplayScene.ActionCamera();
		action.FncResetActionCamera();
		Transform playerView = player.transform.GetChild(0);
		Assert.False(playerView.GetComponent<Camera>().enabled);
		Assert.False(playerView.GetComponent<AudioListener>().enabled);
		Assert.True(action.GetComponent<Camera>().enabled && action.GetComponent<AudioListener>().enabled);
		// With the player at (10, 0, 5), the camera sits about 0.1 left of it and 0.2 up.
		Near(new Vector3(9.9f, 0.2f, 5.03f), action.transform.position);
		// It faces a point 3 ahead of the player and 0.3 up.
		Near((new Vector3(10, 0.3f, 8) - action.transform.position).normalized, action.transform.forward);
	}

	[Fact]
	public void CivilianWalksItsRouteInOrderAndRunsWhenTold () {
		Material[] looks = { new Material { name = "Red" }, new Material { name = "Blue" } };
		Transform route = GameplayScene.Route("CivilianRoute", new Vector3(0, 0, 0), new Vector3(0, 0, 4), new Vector3(4, 0, 4));
		CivilianAI civilian = GameplayScene.Civilian(Vector3.zero, looks, route);
		Assert.Contains(civilian.transform.GetChild(0).GetComponent<Renderer>().material, looks);

		// 200 frames are 10 s, enough for one lap and the return to point 0.
		Assert.Equal(new[] { 0, 1, 2, 0 }, PointsReached(civilian.transform, route, 200).Take(4));
		Assert.Equal(CivilianAnimations.Walk, civilian.GetComponent<Animator>().GetInteger("CivilianAnimState"));

		civilian.FncCivilianAnimState(CivilianAnimations.Run);
		Assert.Equal(civilian.RunSpeed, civilian.Speed);
	}

	[Fact]
	public void CivilianRespawnsAtTheFirstPointInsteadOfWalkingBack () {
		Transform route = GameplayScene.Route("CivilianRoute", new Vector3(0, 0, 0), new Vector3(0, 0, 4), new Vector3(4, 0, 4));
		CivilianAI civilian = GameplayScene.Civilian(Vector3.zero, new[] { new Material() }, route);
		civilian.RespawnInsteadLoopWalking = true;
		Vector3 last = route.GetChild(2).position;
		// Steps until the walker is within 1.0 of the last point, or 200 frames pass.
		for (int frame = 0; frame < 200 && Vector3.Distance(civilian.transform.position, last) > 1.0f; frame++) {
			Engine.Frames(1, 0.05f);
		}
		Engine.Frames(1, 0.05f);
		// One frame later it is back at point 0 without walking there; 0.2 allows for a single
		// step.
		Near(Vector3.zero, civilian.transform.position, 0.2f);
	}

	[Fact]
	public void CivilianWithoutRouteStaysWhereItIs () {
		CivilianAI civilian = GameplayScene.Civilian(new Vector3(3, 0, 3), new[] { new Material() }, null);
		// With no route, 2 s pass without any movement.
		Engine.Frames(20, 0.1f);
		Near(new Vector3(3, 0, 3), civilian.transform.position);
	}

	[Fact]
	public void DragAimsThePlayerOnce () {
		FPSController player = GameplayScene.Player(Vector3.zero);
		CustomTouchPadDrag pad = GameplayScene.TouchPad();
		pad.OnDrag(new PointerEventData { delta = new Vector2(100, 40) });
		Engine.Frames(2, 0.1f);
		// 5 degrees to the right and 2 up.
		Near(new Vector3(0.0871f, 0.0349f, 0.9956f), player.transform.forward, 0.001f);
	}

	[Fact]
	public void TouchPadOutsideGamePlayFindsNoFPSController () {
		SceneManager.LoadScene("S2_Menu");
		FPSController player = GameplayScene.Player(Vector3.zero);
		CustomTouchPadDrag pad = GameplayScene.TouchPad();
		pad.OnDrag(new PointerEventData { delta = new Vector2(100, 0) });
		// In another scene the first frame's Update throws, and the player stays facing +Z.
		Assert.Throws<NullReferenceException>(() => Engine.Frames(1, 0.1f));
		Near(Vector3.forward, player.transform.forward);
	}

	[Fact]
	public void MarkersHideTheirChildrenAndDrawTheirShapes () {
		DrawGizmo sphere = GameplayScene.Marker(GizmoStyles.Sphere, new Vector3(1, 0, 0));
		GameplayScene.Marker(GizmoStyles.Box, new Vector3(2, 0, 0)).GizmoColor = Color.green;
		GameplayScene.Marker(GizmoStyles.Capsule, new Vector3(3, 0, 0)).GizmoRadius = 1;
		GameplayScene.Marine("Marine", new Vector3(0, 0, 9), EnemyType.Stationary);
		Engine.Frames(1, 0.1f);
		// After one frame both children of a marker are inactive.
		Assert.False(sphere.transform.GetChild(0).gameObject.activeSelf || sphere.transform.GetChild(1).gameObject.activeSelf);

		Engine.DrawGizmos();
		// Shapes appear in the order the objects were created, since the gizmo pass walks the
		// object list in that order. Default markers draw at radius or size 3 in white, the
		// capsule marker is drawn as a sphere, and the marine draws a green wire sphere of radius
		// 10.
		Assert.Equal(new[] {
			"sphere (1.00, 0.00, 0.00) radius 3 RGBA(1.000, 1.000, 1.000, 1.000)",
			"cube (2.00, 0.00, 0.00) size (3.00, 3.00, 3.00) RGBA(0.000, 1.000, 0.000, 1.000)",
			"sphere (3.00, 0.00, 0.00) radius 1 RGBA(1.000, 1.000, 1.000, 1.000)",
			"wire sphere (0.00, 0.00, 9.00) radius 10 RGBA(0.000, 1.000, 0.000, 1.000)",
		}, Gizmos.Drawn);
	}

	[Fact]
	public void UnwarnedSoldiersWanderTurnOrIdle () {
		EnemyMarine wanderer = GameplayScene.Marine("Wanderer", Vector3.zero, EnemyType.Patrol);
		EnemyMarine guard = GameplayScene.Marine("Guard", new Vector3(50, 0, 0), EnemyType.Stationary);
		EnemyMarine held = GameplayScene.Marine("Held", new Vector3(-50, 0, 0), EnemyType.Patrol);
		// A patrol marine that may not move must stay put and idle.
		held.CanSoldierMove = false;
		Engine.Frames(1, 0.1f);
		// UpdateOrg rolled walk or idle for its random point; walking is what is looked at here.
		wanderer.AnimationState = 0;
		float before = Vector3.Distance(wanderer.transform.position, wanderer.targetPosition);
		Engine.Frames(30, 0.1f);
		// In 3 s the wanderer must come more than 5 closer to its target.
		Assert.True(before - Vector3.Distance(wanderer.transform.position, wanderer.targetPosition) > 5);
		Assert.True(wanderer.GetComponent<Animation>().IsPlaying("Walk"));

		Near(new Vector3(50, 0, 0), guard.transform.position);
		// The stationary guard does not move but turns to face its target.
		Near((guard.targetPosition - guard.transform.position).normalized, guard.transform.forward);
		Assert.True(Idles(guard));
		Near(new Vector3(-50, 0, 0), held.transform.position);
		Assert.True(Idles(held));
	}

	[Fact]
	public void PatrolSoldierWalksItsRouteAndStartsOverAfterTheLastPoint () {
		GameObject route = GameplayScene.Route("EnemyRoute", new Vector3(0, 0, 4), new Vector3(4, 0, 4), new Vector3(4, 0, 0)).gameObject;
		EnemyMarine marine = GameplayScene.Marine("Patrol", Vector3.zero, EnemyType.Patrol, null, route);
		// 200 frames are 10 s: the marine visits the three points and starts over at point 0.
		Assert.Equal(new[] { 0, 1, 2, 0 }, PointsReached(marine.transform, route.transform, 200).Take(4));
		Assert.True(marine.GetComponent<Animation>().IsPlaying("Walk"));
	}

	[Fact]
	public void DetectingSoldierShootsWarnsNearComradesAndForgetsALostPlayer () {
		GameplayScene.Player(new Vector3(0, 0, 30));
		EnemyMarine shooter = GameplayScene.Marine("Shooter", Vector3.zero, EnemyType.Stationary);
		EnemyMarine near = GameplayScene.Marine("Near", new Vector3(5, 0, 0), EnemyType.Patrol);
		EnemyMarine far = GameplayScene.Marine("Far", new Vector3(40, 0, 0), EnemyType.Patrol);
		far.CanSoldierMove = false;
		shooter.IsPlayerDetected = true;
		Engine.Frames(1, 0.1f);
		// The shooter at the origin faces the player, who stands 30 ahead along +Z.
		Near(Vector3.forward, shooter.transform.forward);
		Assert.True(shooter.GetComponent<Animation>().IsPlaying("Firing1"));
		Assert.Equal(0.1f, shooter.GetComponent<Animation>()["Firing1"].speed);
		Assert.False(near.CanSoldierMove);
		Near((new Vector3(0, 0, 30) - near.transform.position).normalized, near.transform.forward);
		// That one frame changes the comrades' CanSoldierMove: false for the marine 5 away, who
		// also turns to the player, and true for the one 40 away, which was set to false.
		Assert.True(far.CanSoldierMove);

		shooter.IsPlayerLost = true;
		Engine.Frames(49, 0.1f);
		// At 4.9 s after the loss the player is still detected.
		Assert.True(shooter.IsPlayerDetected);
		Engine.Frames(2, 0.1f);
		// At 5.1 s the detection is cleared.
		Assert.False(shooter.IsPlayerDetected);
	}

	[Fact]
	public void FiredBulletLeavesTheSpawnerWithSpreadAndDiesAfterItsLifeTime () {
		EnemyMarine shooter = GameplayScene.Marine("Shooter", Vector3.zero, EnemyType.Stationary, GameplayScene.Spawn("Bullet", Vector3.zero));
		shooter.FncFireEnemyBullet();
		Assert.Equal(1, Program.BulletsAlive());
		Transform bullet = GameObject.Find("Bullet(Clone)").transform;
		Near(shooter.EnemyBulletSpawner.transform.position, bullet.position);
		// A tolerance of 0.02 on the direction allows for the small spread.
		Near(shooter.EnemyBulletSpawner.transform.forward, bullet.forward, 0.02f);
		Engine.Frames(4, 0.1f);
		// The lifetime is 0.5 s: after 0.4 s the bullet remains.
		Assert.Equal(1, Program.BulletsAlive());
		Engine.Frames(2, 0.1f);
		// After 0.6 s it has been removed.
		Assert.Equal(0, Program.BulletsAlive());
	}

	[Fact]
	public void FiringWithoutABulletSpawnsNothing () {
		EnemyMarine shooter = GameplayScene.Marine("Shooter", Vector3.zero, EnemyType.Stationary);
		shooter.FncFireEnemyBullet();
		// With no bullet given, firing creates no clone.
		Assert.Equal(0, Program.BulletsAlive());
	}

	[Fact]
	public void ResetPutsTheSoldierBackAndClearsItsFlags () {
		GameplayScene.Player(new Vector3(0, 0, 30));
		EnemyMarine marine = GameplayScene.Marine("Marine", new Vector3(5, 0, 5), EnemyType.Patrol);
		marine.IsPlayerDetected = true;
		Engine.Frames(1, 0.1f);
		marine.transform.position = new Vector3(20, 0, 20);
		marine.Speed = 6;
		marine.IsPlayerLost = true;

		marine.FncReset();
		Assert.Equal(1, marine.GetComponent<bl_MiniMapItem>().IconCount);
		// Back at the start, give or take the one wander step that the fresh target brings.
		Near(new Vector3(5, 0, 5), marine.transform.position, 0.25f);
		Assert.Equal(2, marine.Speed);
		Assert.False(marine.IsPlayerDetected || marine.IsPlayerLost);
		Assert.True(marine.CanSoldierMove);
		// InRange includes both ends.
		Assert.InRange(marine.timethink, 100, 499);

		marine.IsPlayerDetected = true;
		Engine.Frames(1, 0.1f);
		// After a reset, detection leads to firing again.
		Assert.True(marine.GetComponent<Animation>().IsPlaying("Firing1"));
	}
}
