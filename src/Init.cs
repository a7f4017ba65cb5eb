/*
 * Caps the frame rate at 60, then loads the scene named by gameSceneName from Update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Init : Monob {
	public string gameSceneName = "Game";

	private void Start(){
		Application.targetFrameRate = 60;
	}

	private void Update(){
		SceneManager.LoadScene (gameSceneName);
	}
}
