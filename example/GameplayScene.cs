using UnityEngine;

/// <summary>
/// Builds in code what the gameplay scene holds. Each object is built inactive, its fields set as
/// the scene sets them, then activated, so that Awake sees them as it does in Unity.
/// </summary>
public static class GameplayScene
{
	public static GameObject Spawn (string name, Vector3 at, Transform parent = null, string tag = "Untagged") {
		GameObject obj = new GameObject(name) { tag = tag };
		obj.transform.position = at;
		obj.transform.parent = parent;
		obj.SetActive(false);
		return obj;
	}

	private static T Activate<T> (T component) where T : Component {
		component.gameObject.SetActive(true);
		return component;
	}

	/// <summary>The player, tagged "Player", with its own camera and listener as child 0.</summary>
	public static FPSController Player (Vector3 at) {
		GameObject player = Spawn("Player", at, null, "Player");
		GameObject view = Spawn("PlayerCamera", at + Vector3.up, player.transform);
		view.AddComponent<Camera>();
		view.AddComponent<AudioListener>();
		view.SetActive(true);
		return Activate(player.AddComponent<FPSController>());
	}

	/// <summary>The action camera, off until FncResetActionCamera turns it on.</summary>
	public static BulletCustomFollow ActionCamera () {
		GameObject obj = Spawn("ActionCamera", Vector3.zero);
		obj.AddComponent<Camera>().enabled = false;
		obj.AddComponent<AudioListener>().enabled = false;
		return Activate(obj.AddComponent<BulletCustomFollow>());
	}

	/// <summary>An object whose children are the given points, in order.</summary>
	public static Transform Route (string name, params Vector3[] points) {
		GameObject route = Spawn(name, points[0]);
		for (int i = 0; i < points.Length; i++) {
			Spawn("Point" + i, points[i], route.transform).SetActive(true);
		}
		return Activate(route.transform);
	}

	/// <summary>A civilian with a renderer child, walking at WalkSpeed.</summary>
	public static CivilianAI Civilian (Vector3 at, Material[] materials, Transform route) {
		GameObject obj = Spawn("Civilian", at);
		Spawn("Body", at, obj.transform).AddComponent<Renderer>().gameObject.SetActive(true);
		obj.AddComponent<Animator>();
		obj.AddComponent<CharacterController>();
		CivilianAI civilian = obj.AddComponent<CivilianAI>();
		civilian.CivilianMaterials = materials;
		civilian.CivilianRoute = route;
		civilian.Speed = civilian.WalkSpeed;
		return Activate(civilian);
	}

	/// <summary>A marine tagged "Enemy", with its clips, minimap item and bullet spawner as child 0.</summary>
	public static EnemyMarine Marine (string name, Vector3 at, EnemyType type, GameObject bullet = null, GameObject route = null) {
		GameObject obj = Spawn(name, at, null, "Enemy");
		Animation clips = obj.AddComponent<Animation>();
		foreach (string clip in new[] { "Idle", "Walk", "Run", "Crouch Idle", "Firing1" }) {
			clips.AddClip(new AnimationClip(), clip);
		}
		obj.AddComponent<CharacterController>();
		obj.AddComponent<bl_MiniMapItem>();
		EnemyMarine marine = obj.AddComponent<EnemyMarine>();
		marine.UnitType = type;
		marine.Bullet = bullet;
		marine.LifeTimeBullet = 0.5f;
		marine.EnemyRoute = route;
		marine.EnemyBulletSpawner = Spawn("BulletSpawner", at + Vector3.up, obj.transform);
		marine.EnemyBulletSpawner.SetActive(true);
		return Activate(marine);
	}

	/// <summary>The UI manager and the scene fader.</summary>
	public static UiManager Ui () {
		Activate(Spawn("SceneFader", Vector3.zero).AddComponent<SceneFader>());
		return Activate(Spawn("UiManager", Vector3.zero).AddComponent<UiManager>());
	}

	/// <summary>The advert panel; a null scene only hides it.</summary>
	public static AdvertLoadingHandler AdvertPanel (string sceneToLoad) {
		AdvertLoadingHandler panel = Spawn("PnlAdvert", Vector3.zero).AddComponent<AdvertLoadingHandler>();
		if (sceneToLoad != null) {
			panel.FncLoadScene(sceneToLoad);
		}
		return Activate(panel);
	}

	public static CustomTouchPadDrag TouchPad () {
		return Activate(Spawn("TouchPad", Vector3.zero).AddComponent<CustomTouchPadDrag>());
	}

	/// <summary>An editor marker with two children.</summary>
	public static DrawGizmo Marker (GizmoStyles style, Vector3 at) {
		DrawGizmo marker = Spawn(style + "Marker", at).AddComponent<DrawGizmo>();
		marker.GizmoStyle = style;
		for (int i = 0; i < 2; i++) {
			Spawn("Child" + i, at, marker.transform).SetActive(true);
		}
		return Activate(marker);
	}
}
