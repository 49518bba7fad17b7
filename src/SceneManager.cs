using UnityEngine;

/// <summary>
/// Sits on the scene object named SceneManager; the main menu's NEW GAME and CONTINUE lines send
/// their messages here.
/// </summary>
public class SceneManager : MonoBehaviour {

	public GameObject voyage;

	void NewGame () {
		// MainMenu offers CONTINUE once this is set.
		Memory.SetString( "started_game", "true" );
		Continue();
	}

	void Continue () {
		voyage.SetActive( true );
	}
}
