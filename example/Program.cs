/*
 * Runs one scripted pass through the gameplay scene. It empties and names the scene, builds each
 * object through GameplayScene, then alternates Engine.Frames with direct calls of the kind the
 * UI, animation events and other scripts would make, printing what follows each. All of it shares
 * the engine's one global object list, so each step sees what the earlier steps left behind. Every
 * frame here is 0.05 s, so elapsed time is the frame count times 0.05.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the scripts as the engine would: builds the gameplay scene, runs frames, makes the calls
/// that the UI, animation events and the game's other parts make, and prints what each script did.
/// </summary>
public static class Program
{
	public static void Main () {
		// Loading first removes any objects already in the list and sets the active scene name.
		// The name matters: the touch pad test shows that under another name the pad's Update
		// throws.
		SceneManager.LoadScene("S1_GamePlay");
		FPSController player = GameplayScene.Player(Vector3.zero);
		BulletCustomFollow actionCamera = GameplayScene.ActionCamera();
		Transform civilianRoute = GameplayScene.Route("CivilianRoute", new Vector3(-10, 0, 0), new Vector3(-10, 0, 6), new Vector3(-4, 0, 6));
		CivilianAI civilian = GameplayScene.Civilian(new Vector3(-10, 0, 0), new[] { new Material { name = "Red" }, new Material { name = "Blue" } }, civilianRoute);
		// Left inactive, as a prefab lies outside the scene.
		GameObject bullet = GameplayScene.Spawn("Bullet", Vector3.zero);
		// Far from the others and given no route, this marine picks its own wander targets.
		EnemyMarine wanderer = GameplayScene.Marine("Wanderer", new Vector3(-40, 0, 40), EnemyType.Patrol, bullet);
		EnemyMarine guard = GameplayScene.Marine("Guard", new Vector3(24, 0, 4), EnemyType.Stationary, bullet);
		Transform enemyRoute = GameplayScene.Route("EnemyRoute", new Vector3(20, 0, 0), new Vector3(20, 0, 8), new Vector3(28, 0, 8));
		EnemyMarine patrol = GameplayScene.Marine("Patrol", new Vector3(20, 0, 0), EnemyType.Patrol, bullet, enemyRoute.gameObject);
		UiManager ui = GameplayScene.Ui();
		CustomTouchPadDrag touchPad = GameplayScene.TouchPad();
		DrawGizmo marker = GameplayScene.Marker(GizmoStyles.Box, new Vector3(5, 0, 5));
		// The first frame calls Start on every active script, then Update.
		Engine.Frames(1, 0.05f);

		Engine.DrawGizmos();
		// Counts marker children whose own active flag is still set; the marker scripts are
		// expected to have switched them off during that frame.
		int shown = Enumerable.Range(0, marker.transform.childCount).Count(i => marker.transform.GetChild(i).gameObject.activeSelf);
		Console.WriteLine($"Markers: {shown} of {marker.transform.childCount} children still shown; drawn: {string.Join("; ", Gizmos.Drawn)}");

		// A horizontal drag of 100 turns the player 5 degrees, per the drag test; two frames are
		// stepped, as that test also does.
		touchPad.OnDrag(new PointerEventData { delta = new Vector2(100, 0) });
		Engine.Frames(2, 0.05f);
		Console.WriteLine($"Touch aiming: a drag of 100 turned the player to face {player.transform.forward}");

		actionCamera.FncResetActionCamera();
		// FindObjectsOfType returns disabled components too, so the enabled filter is what leaves
		// only the cameras that are on.
		string camerasOn = string.Join(", ", UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => c.enabled).Select(c => c.gameObject.name));
		Console.WriteLine($"Action camera: on: {camerasOn}; at {actionCamera.transform.position}, facing {actionCamera.transform.forward}");

		// 200 frames are 10 s of walking and wandering.
		Engine.Frames(200, 0.05f);
		Console.WriteLine($"Civilian: wearing {civilian.transform.GetChild(0).GetComponent<Renderer>().material.name}, walked from (-10, 0, 0) to {civilian.transform.position}, anim state {civilian.GetComponent<Animator>().GetInteger("CivilianAnimState")}");
		civilian.FncCivilianAnimState(CivilianAnimations.Run);
		Console.WriteLine($"   told to run: speed {civilian.Speed}");
		Console.WriteLine($"Wanderer: {Vector3.Distance(new Vector3(-40, 0, 40), wanderer.transform.position):F1} from its start, wandering to {wanderer.targetPosition}; guard stays at {guard.transform.position}, facing {guard.transform.forward}");
		Console.WriteLine($"Route patrol: at {patrol.transform.position}, heading for {patrol.targetPosition}");

		// Detection is set by hand; the next frame's Update reacts to it.
		patrol.IsPlayerDetected = true;
		Engine.Frames(1, 0.05f);
		Console.WriteLine($"Patrol sees the player: facing {patrol.transform.forward}, firing {patrol.GetComponent<Animation>().IsPlaying("Firing1")}; guard warned (may move: {guard.CanSoldierMove}), wanderer far (may move: {wanderer.CanSoldierMove})");
		patrol.IsPlayerLost = true;
		// 101 frames are 5.05 s. The detection test shows the player is still remembered at 4.9 s
		// and forgotten by 5.1 s.
		Engine.Frames(101, 0.05f);
		Console.WriteLine($"   player lost for 5 s: still detected {patrol.IsPlayerDetected}");

		// One shot with the 0.5 s lifetime that GameplayScene.Marine gives. 11 frames are 0.55 s,
		// so the timer has surely run out even with float rounding after ten.
		patrol.FncFireEnemyBullet();
		int fired = BulletsAlive();
		Engine.Frames(11, 0.05f);
		Console.WriteLine($"Enemy bullet: {fired} alive after the shot, {BulletsAlive()} after {patrol.LifeTimeBullet} s");

		patrol.FncReset();
		Console.WriteLine($"Reset: back at {patrol.transform.position}, icons {patrol.GetComponent<bl_MiniMapItem>().IconCount}, detected {patrol.IsPlayerDetected}, may move {patrol.CanSoldierMove}");

		AdvertLoadingHandler panel = GameplayScene.AdvertPanel("S2_Menu");
		// 62 frames are 3.1 s, the same span as the advert test's 31 frames of 0.1 s. By then the
		// ad has been shown, the panel hidden and S2_Menu loaded.
		Engine.Frames(62, 0.05f);
		Console.WriteLine($"Advert panel: ads shown {ui.Interstitial.ShowCount}, panel shown {panel.gameObject.activeSelf}, scene now {SceneManager.GetActiveScene().name}");
	}

	/// <summary>
	/// Counts clones by their name. Only active objects are searched, and Instantiate here makes
	/// active clones.
	/// </summary>
	public static int BulletsAlive () => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "Bullet(Clone)");
}
