/*
 * Hands rendering and audio to this object's camera and places it beside the player's head,
 * looking ahead of the player. The object tagged Player is looked up once on wake, so it must
 * exist by then.
 */
using UnityEngine;

public class BulletCustomFollow : MonoBehaviour {
	
	#region VARIABLES

	private GameObject player;

	#endregion

	#region UNITY FUNCTIONS

	void Awake () {
		player = GameObject.FindGameObjectWithTag("Player");
	}

	#endregion

	#region CUSTOM FUNCTIONS

	public void FncResetActionCamera () {
		Camera[] cameras = Object.FindObjectsOfType<Camera>();
		for (int i = 0; i < cameras.Length; i++) {
			cameras[i].enabled = false;
			if (cameras[i].GetComponent<AudioListener>()) {
				cameras[i].GetComponent<AudioListener>().enabled = false;
			}
		}
		// The loop above also switched off this object's own camera and listener, so they are
		// turned back on only after it.
		GetComponent<Camera>().enabled = true;
		GetComponent<AudioListener>().enabled = true;
		
		this.transform.position = player.transform.position + player.transform.up * 0.2f + player.transform.forward * 0.03f - player.transform.right * 0.1f;
		this.transform.LookAt(player.transform.position + player.transform.forward * 3.0f + player.transform.up * 0.3f);
	}

	#endregion
}
