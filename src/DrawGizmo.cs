/*
 * Marks a spot with a colored editor gizmo and hides each of its child objects when play starts.
 */
using UnityEngine;

public enum GizmoStyles {
	Sphere,
	Box,
	Capsule
}

public class DrawGizmo : MonoBehaviour {

	#region VARIABLES

	public GizmoStyles GizmoStyle = GizmoStyles.Sphere;
	public Color GizmoColor = Color.white;
	public float GizmoRadius = 3.0f;

	#endregion

	#region UNITY FUNCTIONS
	
	void Start () {
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(false);
		}	   
	}

	void OnDrawGizmos () {
		Gizmos.color = GizmoColor;
		switch(GizmoStyle) {
			case GizmoStyles.Box:
				// GizmoRadius is the full edge length of the cube but the radius of the spheres;
				// Capsule draws the same sphere as Sphere.
				Gizmos.DrawCube(transform.position, new Vector3(GizmoRadius, GizmoRadius, GizmoRadius));
				break;
			case GizmoStyles.Capsule:
				Gizmos.DrawSphere(transform.position, GizmoRadius);
				break;
			case GizmoStyles.Sphere:
				Gizmos.DrawSphere(transform.position, GizmoRadius);
				break;
		}
	}

	#endregion
}
