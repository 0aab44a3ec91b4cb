// Stand-in for the Unity engine: Resources, Application, Debug and state-only audio, animation, particles, rendering.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];
		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] textExts = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };

		public static Object Load(string path) => Load(path, null);
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		/// <summary>
		/// A path with no matching file gives a newly made blank object of the guessed or asked-for
		/// type, cached per path and type. Unity returns null for a missing asset; here, only a
		/// TextAsset load with no file gives null.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			if (type == typeof(Object)) type = null;
			string file = type == null || type == typeof(TextAsset) ? FindFile(path) : null;
			if (file == null && type == typeof(TextAsset)) return null;
			Type made = file != null ? typeof(TextAsset) : type == null ? Guess(path) : typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type;
			string key = path + "|" + made.Name;
			if (!cache.TryGetValue(key, out Object o) || !Object.Alive(o))
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				if (file != null) o = new TextAsset { name = name, data = File.ReadAllBytes(file) };
				else if (made == typeof(GameObject)) o = new GameObject(name, false);
				else { o = (Object)EngineState.New(made); o.name = name; }
				cache[key] = o;
			}
			if (type != null && typeof(Component).IsAssignableFrom(type))
				return ((GameObject)o).GetComponent(type) ?? ((GameObject)o).AddComponent(type);
			return o;
		}

		// An untyped load of something missing: a sound under a sound folder, otherwise a prefab.
		static Type Guess(string path)
		{
			string dir = path.Contains('/') ? path.Substring(0, path.IndexOf('/')).ToLowerInvariant() : "";
			return dir == "sounds" || dir == "sound" || dir == "music" || dir == "audio" ? typeof(AudioClip) : typeof(GameObject);
		}

		static string FindFile(string path)
		{
			string root = EngineHost.ResourcesPath;
			if (!Directory.Exists(root)) return null;
			foreach (string ext in textExts) { string f = Path.Combine(root, path + ext); if (File.Exists(f)) return f; }
			string dir = root;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				if (dir == null) return null;
			}
			return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase)
				&& textExts.Contains(Path.GetExtension(f).ToLowerInvariant()));
		}
	}

	public enum SystemLanguage { English = 10, French = 14, German = 15, Russian = 30, Spanish = 34, Unknown = 40 }

	public static class Application
	{
		static string persistent = Path.Combine(Path.GetTempPath(), "engine-standin", "persistent");
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		/// <summary>
		/// Unlike Unity's read-only path, this one can be set, and reading it creates the folder,
		/// which by default sits under the system temp folder.
		/// </summary>
		public static string persistentDataPath { get { Directory.CreateDirectory(persistent); return persistent; } set { persistent = value; } }

		public static void LoadLevel(int index) => Request(index, null);
		public static void LoadLevel(string name) => Request(IndexOf(name), null);
		public static AsyncOperation LoadLevelAsync(int index) { var op = new AsyncOperation(); Request(index, op); return op; }
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Request(IndexOf(name), op); return op; }
		static int IndexOf(string name) => EngineHost.Levels.IndexOf(name);
		static void Request(int index, AsyncOperation op)
		{
			if (index < 0 || index >= EngineHost.Levels.Count) { Debug.LogError("Level couldn't be loaded because it has not been added to the build settings."); return; }
			EngineState.pendingLevel = index; EngineState.pendingOp = op;
		}
		// Nothing opens here: the address is logged and kept in EngineHost.OpenedURLs.
		public static void OpenURL(string url) { EngineHost.OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
	}


	public static class Debug
	{
		static void Write(string kind, object message) { if (!EngineHost.Quiet) Console.WriteLine(kind + (message ?? "Null")); }
		public static void Log(object message) => Write("", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogException(Exception exception) => Write("Exception: ", exception);
	}

	// ---- audio ----
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, minDistance = 1f;
		public bool loop, mute, playOnAwake = true;
		/// <summary>
		/// Play and Stop do nothing here, so no sound is ever heard, unlike Unity's AudioSource,
		/// which starts and stops playback of clip.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	// ---- animation ----
	// A clip the stand-in does not know lasts 0.5 s.
	public class AnimationClip : Object
	{
		public float length { get; set; } = 0.5f;
	}

	public class AnimationState
	{
		internal bool playing;
		internal float time;
		internal AnimationClip clip;
		public float speed { get; set; } = 1f;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] => State(name);
		AnimationState State(string name)
		{
			if (name == null) return null;
			if (!states.TryGetValue(name, out AnimationState s))
				states[name] = s = new AnimationState { clip = clip != null && clip.name == name ? clip : new AnimationClip { name = name } };
			return s;
		}
		public bool isPlaying => states.Values.Any(s => s.playing);
		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string animation)
		{
			AnimationState s = State(animation);
			foreach (AnimationState o in states.Values) if (o != s) { o.playing = false; o.time = 0; }
			s.playing = true; s.time = 0;
			if (clip == null) clip = s.clip;
			return true;
		}
		public void Stop() { foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0; } }
		internal override void AfterClone()
		{
			var old = states; states = new Dictionary<string, AnimationState>();
			foreach (var kv in old) states[kv.Key] = new AnimationState { clip = kv.Value.clip, speed = kv.Value.speed };
		}
		internal override void Tick(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in states.Values.ToArray())
			{
				if (!s.playing) continue;
				s.time += dt * s.speed;
				if ((s.speed >= 0 && s.time >= s.clip.length) || (s.speed < 0 && s.time <= 0)) { s.playing = false; s.time = 0; }
			}
		}
		internal override void Activated() { if (clip != null) Play(clip.name); }
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// Both methods ignore their arguments here, while Unity's Animator changes state or sets
		/// the named parameter.
		/// </summary>
		public void Play(string stateName) { }
		public void SetBool(string name, bool value) { }
	}

	// ---- particles ----
	public class ParticleSystem : Component
	{
		public struct Particle { public Color color; }
		public float duration = 5f, startLifetime = 5f;
		public bool loop = true, enableEmission = true;
		/// <summary>
		/// Play, Stop and Clear are empty here, so no particles are ever emitted, unlike Unity.
		/// </summary>
		public void Play(bool withChildren = true) { }
		public void Stop(bool withChildren = true) { }
		public void Clear(bool withChildren = true) { }
	}

	// ---- rendering ----
	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { if (source != null) { name = source.name; foreach (var kv in source.colors) colors[kv.Key] = kv.Value; } }
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color value) => colors[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
		internal override Object CloneAsset() => new Material(this);
	}

	public abstract class Renderer : Component
	{
		internal bool enabledF = true;
		Material[] mats = { new Material() };
		public bool enabled { get { return enabledF; } set { enabledF = value; } }
		/// <summary>
		/// The getter hands back the material held here rather than a per-renderer copy, which
		/// Unity makes the first time material is read.
		/// </summary>
		public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		internal override void AfterClone() { mats = (Material[])mats.Clone(); }
	}
	public class MeshRenderer : Renderer { }
}
