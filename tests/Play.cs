using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset engine, an empty save folder and a seeded Random.
public abstract class Play {
	protected Scene scene;

	protected Play(){
		EngineHost.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ship-tests", Guid.NewGuid().ToString("N"));
		EngineHost.SeedRandom(7);
	}

	// A command of the start, as a user types it.
	protected void Run(string command){
		Program.Command(scene, command);
	}

	protected static void Frames(int count){
		for(; count > 0; count--)
			EngineHost.RunFrame();
	}

	protected static void Mouse(float x, float y, bool pressed){
		EngineHost.SetMouse(new Vector3(x, y, 0), pressed);
		EngineHost.RunFrame();
	}

	protected void StartMenu(){
		scene = Scene.Build();
		EngineHost.RunFrame();
	}

	// NEW GAME, then the voyage's first two seconds, while the curtains open.
	protected void StartVoyage(){
		StartMenu();
		Run("click 192 194");
		Run("wait 2");
	}

	protected T Event<T>() where T : GameEvent {
		return (T)Array.Find(scene.game.gameEvents, e => e is T);
	}

	protected PixelMover Ship {
		get { return scene.game.ship.GetComponent<PixelMover>(); }
	}

	// Puts the event on the first constellation and the ship under it, until the event enters.
	protected void Enter(GameEvent ev){
		scene.game.constellations[0].SetConstellation(ev);
		scene.game.ship.transform.position = new Vector3(200, 40, 0);
		for(int i = 0; i < 600 && !scene.game.triggeredEvents.Contains(ev); i++)
			EngineHost.RunFrame();
		Assert.Contains(ev, scene.game.triggeredEvents);
	}

	protected static string[] Lines(Component menu){
		return menu.GetComponent<RagePixelText>().Text.Split('\n').Select(l => Regex.Replace(l, "<[^>]*>", "")).Where(l => l != "").ToArray();
	}

	protected static IEnumerable<AudioSource> Channels(){
		return GameObject.Find("AudioManager").transform.Cast<Transform>().Select(t => t.GetComponent<AudioSource>());
	}

	// The channel playing the clip, if any.
	protected static AudioSource Source(string clip){
		return Channels().FirstOrDefault(source => source.isPlaying && source.clip.name == clip);
	}

	protected static RagePixelSprite Sprite(string name, float x, float y, params string[] animations){
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		return Scene.Sprite(go, animations);
	}
}
