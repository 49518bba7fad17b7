// Stand-in for Unity's engine (not Unity): time, input, camera, log, resources, audio, meshes and
// saved preferences. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {

	public static class Time {
		// Advanced by the host at the end of each frame.
		public static float time { get; internal set; }

		/// <summary>
		/// Always one sixtieth of a second in this stub, however long the frame took; Unity reports
		/// the measured frame time.
		/// </summary>
		public static float deltaTime {
			get { return 1f / 60; }
		}
	}

	public static class Input {
		internal static bool held;
		internal static int heldFrames;

		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Only button 0 is ever reported here; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) {
			return button == 0 && heldFrames > 0;
		}

		// True on the first frame the button is held only.
		public static bool GetMouseButtonDown(int button) {
			return button == 0 && heldFrames == 1;
		}
	}

	public class Camera : Component {
		// The first active camera.
		public static Camera main {
			get {
				// Takes the first active object that has a Camera, with no tag check; Unity's main
				// is the first enabled camera tagged MainCamera.
				foreach (GameObject go in EngineHost.objects) {
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && go.activeInHierarchy)
						return camera;
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return transform.position + position - new Vector3(EngineHost.screenWidth / 2, EngineHost.screenHeight / 2, 0);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.WriteLine(message);
		}

		public static void DrawLine(Vector3 start, Vector3 end) {
		}
	}

	// Loads the files of the game's Resources folder beside the build, and the host's prefabs.
	public static class Resources {
		public static Object Load(string path) {
			GameObject prefab;
			if (EngineHost.prefabs.TryGetValue(path, out prefab))
				return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".wav"))
				return AudioClip.FromWav(file + ".wav");
			if (File.Exists(file + ".mat")) {
				Material material = new Material();
				material.name = Path.GetFileName(file);
				return material;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			List<T> found = new List<T>();
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (Directory.Exists(folder)) {
				foreach (string file in Directory.GetFiles(folder)) {
					T asset = Load(path + "/" + Path.GetFileNameWithoutExtension(file)) as T;
					if (asset != null)
						found.Add(asset);
				}
			}
			return found.ToArray();
		}
	}

	public class AudioClip : Object {
		public float length;

		// The length is the data chunk's size over the byte rate in the header.
		internal static AudioClip FromWav(string file) {
			byte[] bytes = File.ReadAllBytes(file);
			AudioClip clip = new AudioClip();
			clip.name = Path.GetFileNameWithoutExtension(file);
			int byteRate = BitConverter.ToInt32(bytes, 28);
			for (int at = 12; at + 8 <= bytes.Length; at += 8 + BitConverter.ToInt32(bytes, at + 4)) {
				if (Encoding.ASCII.GetString(bytes, at, 4) == "data") {
					clip.length = (float)BitConverter.ToInt32(bytes, at + 4) / byteRate;
					break;
				}
			}
			return clip;
		}
	}

	// Plays for the clip's length of game time, or until stopped when looping.
	public class AudioSource : Component {
		public float volume = 1;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public AudioClip clip;
		private bool playing;
		private float startTime;

		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.time < startTime + clip.length); }
		}

		public void Play() {
			playing = true;
			startTime = Time.time;
		}

		public void Stop() {
			playing = false;
		}

		/// <summary>
		/// Pause here acts the same as Stop, and a later Play starts the clip over; Unity resumes
		/// from the paused point.
		/// </summary>
		public void Pause() {
			playing = false;
		}
	}

	public class BoxCollider2D : Component {
		public Vector2 center;
		public Vector2 size;
	}

	public class Mesh : Object {
	}

	public class Texture : Object {
	}

	public class Material : Object {
		public Color color;
		public Texture mainTexture;
	}

	public class Renderer : Component {
		public Material material;
	}

	public class MeshRenderer : Renderer {
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public static class Application {
		// Unity sets it; here the host may.
		public static string persistentDataPath { get; set; } =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "ShipGame");
	}

	// Kept in a file under Application.persistentDataPath, so values last across runs.
	public static class PlayerPrefs {
		private static Dictionary<string, string> values;
		private static string loadedFrom;

		private static Dictionary<string, string> Values {
			get {
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (loadedFrom != file) {
					values = new Dictionary<string, string>();
					loadedFrom = file;
					if (File.Exists(file)) {
						foreach (string line in File.ReadAllLines(file)) {
							string[] pair = line.Split('\t');
							values[pair[0]] = pair[1];
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key) {
			return Values.ContainsKey("f:" + key) || Values.ContainsKey("s:" + key);
		}

		public static float GetFloat(string key) {
			string value;
			return Values.TryGetValue("f:" + key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0;
		}

		public static void SetFloat(string key, float value) {
			Set("f:" + key, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static string GetString(string key) {
			string value;
			return Values.TryGetValue("s:" + key, out value) ? value : "";
		}

		public static void SetString(string key, string value) {
			Set("s:" + key, value);
		}

		/// <summary>
		/// Writes the file on every set; Unity keeps changes in memory until Save is called or the
		/// application quits.
		/// </summary>
		private static void Set(string key, string value) {
			Values[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in values)
				lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(loadedFrom, lines);
		}
	}
}
