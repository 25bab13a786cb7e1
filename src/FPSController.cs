using UnityEngine;

/// <summary>
/// First-person look on the player.
/// </summary>
public class FPSController : MonoBehaviour {

	#region CUSTOM FUNCTIONS

	/// <summary>
	/// Turns the player by delta.x degrees to the right about the world's up, and looks up by
	/// delta.y degrees about its own right.
	/// </summary>
	public void Aim (Vector2 delta) {
		transform.rotation = Quaternion.AngleAxis(delta.x, Vector3.up) * transform.rotation * Quaternion.AngleAxis(-delta.y, Vector3.right);
	}

	#endregion
}
