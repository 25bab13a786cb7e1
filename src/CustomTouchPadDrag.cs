/*
 * Turns UI drag events into aim input: each drag stores the pointer's delta, and the next Update
 * sends it, scaled by TouchSensMult, to the player's FPSController and then clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomTouchPadDrag : MonoBehaviour, IDragHandler {

	#region VARIABLES

	public float TouchSensMult = 0.05f;
	private Vector2 dragDelta = Vector2.zero;
	private FPSController fpsMotor;

	#endregion

	#region UNITY FUNCTIONS
	
	void Awake() {
		if(Application.loadedLevelName == "S1_GamePlay") {
			fpsMotor = GameObject.FindGameObjectWithTag("Player").GetComponent<FPSController>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		fpsMotor.Aim(dragDelta * TouchSensMult);
		dragDelta = Vector2.zero;
	}

	#endregion

	public void OnDrag (PointerEventData data) {
		dragDelta = data.delta;
	}
}
