/*
 * Passes a scene name straight to SceneManager.LoadScene, with no fade applied.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneFader : MonoBehaviour {

	#region CUSTOM FUNCTIONS

	public void FncLoadScene (string sceneName) {
		SceneManager.LoadScene(sceneName);
	}

	#endregion
}
