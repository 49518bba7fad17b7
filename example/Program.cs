// The start: runs the game's frames on commands read from standard input, one a line.
using UnityEngine;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

public static class Program {

	public static void Main(){
		// One frame runs before any command is read, so Start reaches every behaviour that Build
		// left awake and active.
		Scene scene = Scene.Build();
		EngineHost.RunFrame();
		string line;
		// Reading stops at the end of input or on quit; either way EndRun then sends
		// OnApplicationQuit and destroys the objects.
		while((line = Console.ReadLine()) != null && Command(scene, line)){
		}
		EngineHost.EndRun();
	}

	// Runs one command line; false for quit.
	public static bool Command(Scene scene, string line){
		// Runs of spaces give no empty words, so a blank or all-space line has zero words and is
		// skipped.
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
			return true;
		if(words[0] == "quit")
			return false;
		if(words[0] == "wait" && words.Length == 2){
			// Seconds become frames at 60 a second: wait 0.5 runs 30 frames, and zero or a
			// negative time runs none.
			for(int frames = (int)Math.Round(Number(words[1]) * 60); frames > 0; frames--)
				EngineHost.RunFrame();
		}else if((words[0] == "move" || words[0] == "click") && words.Length == 3){
			Vector3 point = new Vector3(Number(words[1]), Number(words[2]), 0);
			// The pointer moves with the button up for one frame first; a click then holds it for
			// one frame and releases it the next, so Input.heldFrames reads 1 on the press frame
			// and 0 after.
			EngineHost.SetMouse(point, false);
			EngineHost.RunFrame();
			if(words[0] == "click"){
				EngineHost.SetMouse(point, true);
				EngineHost.RunFrame();
				EngineHost.SetMouse(point, false);
				EngineHost.RunFrame();
			}
		}else if(words[0] == "show"){
			Show(scene);
		}else{
			Console.WriteLine("commands: wait S, move X Y, click X Y, show, quit");
		}
		return true;
	}

	private static float Number(string word){
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	private static string F(float f){
		// At most two decimals, with trailing zeros dropped: 2 prints as 2, 1.5 as 1.5, 0.333 as
		// 0.33.
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}

	// What the screen would show.
	private static void Show(Scene scene){
		foreach(GameObject root in scene.roots)
			Show(root);
		// Find only returns an active object; each child of it counts as one channel, numbered
		// from 0 in child order.
		GameObject audio = GameObject.Find("AudioManager");
		if(audio != null){
			int channel = 0;
			foreach(Transform t in audio.transform){
				AudioSource source = t.GetComponent<AudioSource>();
				Console.WriteLine("audio channel " + channel++ + ": " + (source.clip == null ? "-" : source.clip.name)
					+ (source.isPlaying ? " playing" : " stopped") + (source.loop ? " looping" : "") + " volume " + F(source.volume));
			}
		}
		if(scene.voyage.activeInHierarchy){
			foreach(Constellation c in scene.game.constellations){
				// GameManager gives each constellation the ship when it starts.
				if(c.ship == null)
					continue;
				GameEvent shown = Array.Find(scene.game.gameEvents, e => e.frame == c.constellation.GetCurrentCellIndex());
				Console.WriteLine("constellation " + c.name + " at x " + F(c.transform.position.x) + ": " + shown.name);
			}
			Console.WriteLine("triggered: " + string.Join(", ", scene.game.triggeredEvents.ConvertAll(e => e.name)));
		}
	}

	private static void Show(GameObject go){
		// An inactive object hides its whole subtree, since its children are never visited.
		if(!go.activeInHierarchy)
			return;
		Vector3 p = go.transform.position;
		RagePixelSprite sprite = go.GetComponent<RagePixelSprite>();
		if(sprite != null){
			Color c = sprite.tintColor;
			Console.WriteLine("sprite " + go.name + " at (" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ") frame " + sprite.GetCurrentCellIndex()
				+ " animation " + (sprite.isPlaying() ? sprite.animationName : "-") + " tint (" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ", " + F(c.a) + ")");
		}
		RagePixelText text = go.GetComponent<RagePixelText>();
		if(text != null && text.Text != null){
			Console.WriteLine("text " + go.name + " at (" + F(p.x) + ", " + F(p.y) + "):");
			foreach(string line in text.Text.Split('\n')){
				// All tags are stripped from the shown line; only the first colour tag and the
				// first click tag of a line are reported.
				Match color = Regex.Match(line, "<color=([^>]*)>");
				Match click = Regex.Match(line, "<click=([^>]*)>");
				string shown = "  " + Regex.Replace(line, "<[^>]*>", "") + (color.Success ? " [colour " + color.Groups[1].Value + "]" : "");
				RagePixelText.TextCollider item = text.textColliders.Find(t => click.Success && t.cursorCollider.name == click.Groups[1].Value);
				if(item != null){
					BoxCollider2D box = item.cursorCollider.GetComponent<BoxCollider2D>();
					// The box centre is an offset from the item object, which sits at the text's
					// position: a span over columns 0 to 8 of the first line, in a text at (160,
					// 200), has centre (32, -6) and prints a click at (192, 194).
					Vector3 at = item.cursorCollider.transform.position + (Vector3)box.center;
					shown += " click at (" + F(at.x) + ", " + F(at.y) + ") size " + F(box.size.x) + "x" + F(box.size.y);
				}
				if(line.Length > 0)
					Console.WriteLine(shown);
			}
		}
		foreach(Transform child in go.transform)
			Show(child.gameObject);
	}
}
