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
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		static string persistent = Path.Combine(Path.GetTempPath(), "engine-standin", "persistent");
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string persistentDataPath { get { Directory.CreateDirectory(persistent); return persistent; } set { persistent = value; } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;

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
		public static void Quit() => EngineHost.Quit();
		public static void OpenURL(string url) { }
	}


	public static class Debug
	{
		static void Write(string kind, object message) { if (!EngineHost.Quiet) Console.WriteLine(kind + (message ?? "Null")); }
		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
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
		internal float remaining = -1;
		public bool isPlaying => enabled && remaining >= 0;
		public float time { get; set; }
		public void Play() { time = 0; remaining = clip != null && clip.length > 0 ? clip.length : loop ? 0 : -1; }
		public void Stop() { remaining = -1; time = 0; }
		internal override void Activated() { if (playOnAwake && enabled) Play(); }
		internal override void Tick(float dt)
		{
			if (remaining < 0) return;
			time += dt * Math.Abs(pitch);
			if (loop) { if (clip != null && clip.length > 0) time %= clip.length; return; }
			remaining -= dt * Math.Abs(pitch);
			if (remaining <= 0) { remaining = -1; time = 0; }
		}
	}

	// ---- animation ----
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	// A clip the stand-in does not know lasts 0.5 s; the host may give an Animation a real clip (clip or AddClip).
	public class AnimationClip : Object
	{
		public float length { get; set; } = 0.5f;
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		internal bool playing;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get { return playing; } set { playing = value; } }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length => clip.length;
		public float normalizedTime { get { return length > 0 ? time / length : 1f; } set { time = value * length; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] => State(name, null);
		AnimationState State(string name, AnimationClip c)
		{
			if (name == null) return null;
			if (c != null || !states.TryGetValue(name, out AnimationState s))
			{
				c = c ?? (clip != null && clip.name == name ? clip : new AnimationClip { name = name });
				states[name] = s = new AnimationState { name = name, clip = c, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode };
			}
			return s;
		}
		public bool isPlaying => states.Values.Any(s => s.playing);
		public bool IsPlaying(string name) => states.TryGetValue(name, out AnimationState s) && s.playing;
		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string animation)
		{
			AnimationState s = State(animation, null);
			foreach (AnimationState o in states.Values) if (o != s) { o.playing = false; o.time = 0; }
			s.playing = true; s.time = 0;
			if (clip == null) clip = s.clip;
			return true;
		}
		public void Stop() { foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0; } }
		public void Stop(string name) { if (states.TryGetValue(name, out AnimationState s)) { s.playing = false; s.time = 0; } }
		public void AddClip(AnimationClip c, string newName) => State(newName, new AnimationClip { name = newName, length = c.length, wrapMode = c.wrapMode });
		internal override void AfterClone()
		{
			var old = states; states = new Dictionary<string, AnimationState>();
			foreach (var kv in old) states[kv.Key] = new AnimationState { name = kv.Value.name, clip = kv.Value.clip, speed = kv.Value.speed, wrapMode = kv.Value.wrapMode };
		}
		internal override void Tick(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in states.Values.ToArray())
			{
				if (!s.playing) continue;
				s.time += dt * s.speed;
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.wrapMode == WrapMode.ClampForever) continue;
				if ((s.speed >= 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0)) { s.playing = false; s.time = 0; }
			}
		}
		internal override void Activated() { if (playAutomatically && clip != null) Play(clip.name); }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public string currentState { get; private set; }
		public void Play(string stateName) { currentState = stateName; }
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
		internal override void AfterClone() { currentState = null; }
	}

	// ---- particles ----
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity;
			public float lifetime, startLifetime, size;
			public Color color;
		}
		public float duration = 5f, startLifetime = 5f;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		internal bool playing;
		internal float elapsed;
		public bool isPlaying => playing;
		public float time { get { return elapsed; } set { elapsed = value; } }
		public void Play(bool withChildren = true) => ForAll(withChildren, p => p.playing = true);
		public void Stop(bool withChildren = true) => ForAll(withChildren, p => { p.playing = false; p.elapsed = 0; });
		public void Clear(bool withChildren = true) { }
		void ForAll(bool withChildren, Action<ParticleSystem> act)
		{
			if (!withChildren) act(this);
			else foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) act(p);
		}
		internal override void Tick(float dt)
		{
			if (!playing) return;
			elapsed += dt;
			if (elapsed >= duration && !loop) { playing = false; elapsed = 0; }
			else if (loop && duration > 0) elapsed %= duration;
		}
		internal override void Activated() { if (playOnAwake) playing = true; }
	}

	// ---- rendering ----
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { if (source != null) { shader = source.shader; name = source.name; foreach (var kv in source.colors) colors[kv.Key] = kv.Value; } }
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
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
		public bool isVisible => enabledF && gameObject.activeInHierarchy;
		public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
		internal override void AfterClone() { mats = (Material[])mats.Clone(); }
	}
	public class MeshRenderer : Renderer { }
}
