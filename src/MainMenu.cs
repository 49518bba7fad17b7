/*
 * Builds the main menu's option lines from saved state and shows the box that matches how many
 * optional lines appear.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

	public TextMenu menu;
	public RagePixelSprite[] box;

	void Start () {
		string startingOptions = null;

		// Counts the optional CONTINUE and LOAD GAME lines, so it runs from 0 to 2 and picks the
		// box.
		int boxIndex = 0;
		if ( Memory.GetString( "started_game" ) == "true" ){
			startingOptions += "CONTINUE<sendMessage target=SceneManager message=Continue><remove>\n";
			boxIndex++;
		}
		startingOptions += "NEW GAME<sendMessage target=SceneManager message=NewGame><remove>\n";
		if ( Memory.SaveFiles().Length > 0 ){
			startingOptions += "LOAD GAME<loadAndPush path=Menus/MainMenus/LoadMenu><remove>\n";
			boxIndex++;
		}
		startingOptions += "BACK<loadAndPush path=Menus/MainMenus/StartMenu><playSound name=back><remove>";

		// move box to appropriate spot
		box[boxIndex].gameObject.SetActive(true);

		menu.SetMenuText( startingOptions );
	}
}
