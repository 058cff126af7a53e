// Stand-in for the Unity engine: the frame loop on simulated time, which the host steps, and the
// store, assets and components that have no device behind them here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {

	/// <summary>
	/// Runs the scene at 60 frames a second of simulated time: Awake, Start, Update, coroutines,
	/// Invoke and OnTriggerEnter2D. The host calls Frame or Run; nothing runs on its own.
	/// </summary>
	public static class Engine {
		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static List<Component> components = new List<Component>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static double time;
		internal static long frame;
		static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
		static HashSet<(MonoBehaviour, Collider2D)> touching = new HashSet<(MonoBehaviour, Collider2D)>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Empties the scene and sets the clock back to 0.</summary>
		public static void Reset(){
			components = new List<Component>();
			routines = new List<Coroutine>();
			awoken = new HashSet<MonoBehaviour>();
			started = new HashSet<MonoBehaviour>();
			touching = new HashSet<(MonoBehaviour, Collider2D)>();
			time = frame = 0;
		}

		/// <summary>Lets the given seconds of simulated time pass, frame by frame.</summary>
		public static void Run(float seconds){
			for (long end = frame + (long)Math.Round(seconds * 60); frame < end;) {
				Frame();
			}
		}

		public static void Frame(){
			frame++;
			time = frame / 60.0;
			Wake();
			for (int i = 0; i < components.Count; i++) {
				if (components[i] is MonoBehaviour behaviour && behaviour.isActiveAndEnabled && started.Add(behaviour)) {
					Send(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
				if (started.Contains(behaviour) && behaviour.isActiveAndEnabled) {
					Send(behaviour, "Update");
				}
			}
			foreach (Coroutine due in routines.ToList()) {
				if (due.done || due.frame >= frame || time + 1e-9 < due.resumeAt) continue;
				if (due.routine == null) {
					routines.Remove(due);
					Send(due.owner, due.method);
				}
				else if (due.owner.gameObject.activeInHierarchy) {
					Resume(due);
				}
				else {
					due.done = true;
				}
			}
			routines.RemoveAll(r => r.done);
			Triggers();
		}

		/// <summary>Awake, once, for each behaviour that has become live, in the order they were made.</summary>
		public static void Wake(){
			for (int i = 0; i < components.Count; i++) {
				if (components[i] is MonoBehaviour behaviour && !awoken.Contains(behaviour) && behaviour.gameObject.activeInHierarchy) {
					awoken.Add(behaviour);
					Send(behaviour, "Awake");
				}
			}
		}

		/// <summary>Runs a routine up to its next yield and says when it goes on.</summary>
		internal static void Resume(Coroutine running){
			if (!running.routine.MoveNext()) {
				running.done = true;
				return;
			}
			running.resumeAt = time + (running.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
			running.frame = frame;
			if (!routines.Contains(running)) {
				routines.Add(running);
			}
		}

		/// <summary>OnTriggerEnter2D for each other live collider that starts to overlap this one.</summary>
		static void Triggers(){
			var colliders = components.OfType<Collider2D>().Where(c => c.gameObject.activeInHierarchy).ToList();
			var now = new HashSet<(MonoBehaviour, Collider2D)>();
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
				var own = behaviour.GetComponent<Collider2D>();
				if (own == null || !behaviour.isActiveAndEnabled || Message(behaviour.GetType(), "OnTriggerEnter2D") == null) continue;
				foreach (Collider2D other in colliders) {
					if (other != own && own.Overlaps(other) && now.Add((behaviour, other)) && !touching.Contains((behaviour, other))) {
						Send(behaviour, "OnTriggerEnter2D", other);
					}
				}
			}
			touching = now;
		}

		static MethodInfo Message(Type type, string name){
			if (!messages.TryGetValue((type, name), out MethodInfo method)) {
				for (Type declaring = type; method == null && declaring != null; declaring = declaring.BaseType) {
					method = declaring.GetMethod(name, Members | BindingFlags.DeclaredOnly);
				}
				messages[(type, name)] = method;
			}
			return method;
		}

		/// <summary>Calls the method of that name on the behaviour's class or its bases, if it has one.</summary>
		internal static void Send(MonoBehaviour behaviour, string name, params object[] args){
			Message(behaviour.GetType(), name)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);
		}
	}

	/// <summary>Kept in a file, so that progress lasts from one run to the next.</summary>
	public static class PlayerPrefs {
		static string file = "PlayerPrefs.txt";
		static Dictionary<string, int> values;

		/// <summary>The file that holds the store; setting it reads the store from that file.</summary>
		public static string path { get => file; set { file = value; values = null; } }

		static Dictionary<string, int> Values => values ??= File.Exists(file)
			? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int value) ? value : defaultValue;

		public static void SetInt(string key, int value){
			Values[key] = value;
			File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	/// <summary>Loads from the Resources folder beside the program.</summary>
	public static class Resources {
		public static T Load<T>(string path) where T : Object, new(){
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path), folder = Path.GetDirectoryName(full);
			string found = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
			if (found == null) return null;
			var asset = new T { name = Path.GetFileNameWithoutExtension(found) };
			if (asset is TextAsset text) {
				text.text = File.ReadAllText(found);
			}
			return asset;
		}
	}

	public static class JsonUtility {
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
	}

	public class TextAsset : Object {
		public string text;
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	/// <summary>No sound device: playing writes a line naming the clip.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;

		public void Play() => Console.WriteLine("plays " + clip?.name);
	}

	/// <summary>Keeps the bools that SetBool sets; no animation.</summary>
	public class Animator : Behaviour {
		Dictionary<string, bool> bools;

		public void SetBool(string name, bool value) => (bools ??= new Dictionary<string, bool>())[name] = value;

		public bool GetBool(string name) => bools != null && bools.TryGetValue(name, out bool value) && value;
	}

	public class SpriteRenderer : Component {
		public Color color = Color.white;
	}
}
