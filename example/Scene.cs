// The engine's part: builds in code what the game's scenes would hold, as Unity would load them.
using UnityEngine;
using System.Collections.Generic;

public class Scene {

	/// <summary>
	/// Every parentless object, in creation order; Program.Show prints the scene by walking these.
	/// </summary>
	public List<GameObject> roots = new List<GameObject>();
	public GameObject voyage;
	public GameManager game;
	public TextMenu menu;

	// The main menu, with the voyage behind it, inactive until NEW GAME or CONTINUE.
	public static Scene Build(){
		Scene scene = new Scene();
		// 240, 160 is the middle of the host's default 480 by 320 screen.
		GameObject camera = scene.Make("Main Camera", null, 240, 160);
		camera.transform.localPosition += Vector3.forward * -10;
		camera.AddComponent<Camera>();
		scene.BuildVoyage();
		// Made after the voyage so that this field can take it; Continue activates it.
		scene.Make("SceneManager", null, 0, 0).AddComponent<SceneManager>().voyage = scene.voyage;

		GameObject prefabs = scene.Make("Prefabs", null, 0, 0);
		// Deactivated before the templates go under it, so they never wake; Instantiate copies one
		// to the root with its own active flag, so the copy does wake.
		prefabs.SetActive(false);
		scene.Prefab(prefabs, "StartMenu");
		scene.Prefab(prefabs, "LoadMenu");

		// Built inactive, so that Awake sees the fields set here, as it would in a scene.
		GameObject menus = scene.Make("Menus", null, 160, 200);
		menus.SetActive(false);
		GameObject main = scene.Make("MainMenu", menus.transform, 0, 0);
		main.AddComponent<RagePixelText>();
		scene.menu = main.AddComponent<TextMenu>();
		scene.menu.pushOnAwake = true;
		scene.menu.highlightColor = new Color(1, 1, 0, 1);
		scene.menu.selectedColor = new Color(.5f, .5f, .5f, 1);
		MainMenu mainMenu = main.AddComponent<MainMenu>();
		mainMenu.menu = scene.menu;
		mainMenu.box = new RagePixelSprite[3];
		for(int i = 0; i < 3; i++){
			GameObject box = scene.Make("Box" + i, main.transform, -8, 8);
			box.SetActive(false);
			mainMenu.box[i] = Sprite(box);
		}
		// Awaken reaches MainMenu's components in the order they were added, then skips the
		// inactive boxes.
		menus.SetActive(true);
		return scene;
	}

	private void Prefab(GameObject prefabs, string name){
		GameObject prefab = Make(name, prefabs.transform, 0, 0);
		// Sets the plain text field, not the Text property, so no click colliders are laid out for
		// a template.
		prefab.AddComponent<RagePixelText>().text = name;
		prefab.AddComponent<TextMenu>();
		EngineHost.RegisterPrefab("Menus/MainMenus/" + name, prefab);
	}

	private void BuildVoyage(){
		voyage = Make("Voyage", null, 0, 0);
		// Inactive from here on, so no component added under the voyage gets Awake until the
		// voyage is activated.
		voyage.SetActive(false);
		Transform v = voyage.transform;
		GameObject ship = Make("Ship", v, 80, 40);
		Sprite(ship);
		PixelMover shipMover = ship.AddComponent<PixelMover>();
		shipMover.useInput = true;
		GameObject moon = Make("Moon", v, 232, 235);
		Sprite(moon);

		Constellation[] constellations = new Constellation[3];
		for(int i = 0; i < constellations.Length; i++){
			GameObject sky = Make("Constellation" + i, v, 200 + 100 * i, 250);
			constellations[i] = sky.AddComponent<Constellation>();
			// Pattern and Glow share one offset, so both of the first constellation's sprites sit
			// at (177, 232).
			constellations[i].constellation = Sprite(Make("Pattern", sky.transform, -23, -18));
			constellations[i].glow = new RagePixelSprite[] { Sprite(Make("Glow", sky.transform, -23, -18)) };
		}

		GameObject rain = Make("Rain", v, 0, 0);
		rain.SetActive(false);
		for(int i = 0; i < 3; i++){
			GameObject drop = Make("Drop" + i, rain.transform, 0, 0);
			Sprite(drop);
			drop.AddComponent<Rain>().pixelMove = drop.AddComponent<PixelMover>();
		}
		RainEvent rainEvent = Make("RainEvent", v, 0, 0).AddComponent<RainEvent>();
		rainEvent.rain = rain;

		GameObject shark = Make("Shark", v, 250, 30);
		shark.SetActive(false);
		Sprite(shark);
		Shark sharkMover = shark.AddComponent<Shark>();
		sharkMover.mover = shark.AddComponent<PixelMover>();
		sharkMover.mover.flipOnBackwards = true;
		sharkMover.ship = ship;
		SharkEvent sharkEvent = Make("SharkEvent", v, 0, 0).AddComponent<SharkEvent>();
		sharkEvent.shark = shark;

		GameObject whale = Make("Whale", v, 300, 0);
		whale.SetActive(false);
		WhaleEvent whaleEvent = Make("WhaleEvent", v, 0, 0).AddComponent<WhaleEvent>();
		// Only mouth and close can be played on the whale; the sprite ignores any other name.
		whaleEvent.whale = Sprite(whale, "mouth", "close");
		whaleEvent.whaleMover = whale.AddComponent<PixelMover>();
		whaleEvent.spray = Sprite(Make("Spray", whale.transform, 0, 20), "spray");

		GameObject siren = Make("Siren", v, 400, 30);
		siren.SetActive(false);
		SirenEvent sirenEvent = Make("SirenEvent", v, 0, 0).AddComponent<SirenEvent>();
		sirenEvent.siren = siren;
		sirenEvent.sirenSprite = Sprite(Make("SirenSprite", siren.transform, 9, 15), "turn", "wave");
		sirenEvent.sirenSprite.gameObject.AddComponent<PixelMover>();
		sirenEvent.rain = rainEvent;
		sirenEvent.ship = shipMover;

		GameObject kraken = Make("Kraken", v, 300, -10);
		Sprite(kraken);
		kraken.AddComponent<Kraken>();
		GameObject tentacle = Make("Tentacle", kraken.transform, -54, -60);
		// Moves the tentacle to z -1, nearer the camera at z -10 than the kraken at z 0.
		tentacle.transform.localPosition += Vector3.forward * -1;
		Sprite(tentacle);
		KrakenEvent krakenEvent = Make("KrakenEvent", v, 0, 0).AddComponent<KrakenEvent>();
		krakenEvent.kraken = kraken.AddComponent<PixelMover>();
		krakenEvent.krakenTentacle = tentacle.AddComponent<PixelMover>();
		// The kraken event shares the whale's mover and WhaleEvent itself rather than having its
		// own.
		krakenEvent.whale = whaleEvent.whaleMover;
		krakenEvent.whaleEvent = whaleEvent;
		krakenEvent.ship = shipMover;

		// Made last, once every object it is handed already exists.
		game = Make("GameManager", v, 0, 0).AddComponent<GameManager>();
		game.constellations = constellations;
		game.gameEvents = new GameEvent[] { rainEvent, sharkEvent, whaleEvent, sirenEvent, krakenEvent };
		// x 120 and 360 are a quarter and three quarters of the default 480 width.
		game.leftCurtain = Curtain("LeftCurtain", 120);
		game.rightCurtain = Curtain("RightCurtain", 360);
		game.ship = ship;
		game.moon = moon;
		game.shark = shark;
	}

	private PixelMover Curtain(string name, float x){
		GameObject curtain = Make(name, voyage.transform, x, 160);
		Sprite(curtain);
		return curtain.AddComponent<PixelMover>();
	}

	/// <summary>
	/// The parent is set before the local position because setting a parent keeps the world
	/// position; in the other order the given offset would be treated as a world position.
	/// </summary>
	private GameObject Make(string name, Transform parent, float x, float y){
		GameObject go = new GameObject(name);
		if(parent == null)
			roots.Add(go);
		else
			go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	// A sprite whose row has the named animations.
	public static RagePixelSprite Sprite(GameObject go, params string[] animations){
		RagePixelSprite sprite = go.AddComponent<RagePixelSprite>();
		sprite.rows[0].animations = new RagePixelAnimation[animations.Length];
		for(int i = 0; i < animations.Length; i++){
			sprite.rows[0].animations[i] = new RagePixelAnimation();
			sprite.rows[0].animations[i].name = animations[i];
		}
		return sprite;
	}
}
