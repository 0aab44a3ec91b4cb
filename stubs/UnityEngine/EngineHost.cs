// Stand-in for the Unity engine: the host side (frame loop, level loads, input) and the engine's internal state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameTime = 1 / 30f;
		public static List<string> Levels = new List<string>();
		public static Action<int> LevelLoading;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		// Null serialized art fields (GameObject, Transform, engine or plug-in components) of an added behaviour get blank child placeholders.
		public static bool FillArtFields = true;
		// Debug.Log and friends are silent while set.
		public static bool Quiet;
		// Exceptions thrown by game code that the engine caught and logged (as the engine does), oldest first.
		public static readonly List<Exception> Exceptions = new List<Exception>();
		// The addresses Application.OpenURL was asked to open, oldest first.
		public static readonly List<string> OpenedURLs = new List<string>();
		public static IEnumerable<GameObject> Objects => EngineState.objects.Where(o => !o.destroyed).ToArray();

		public static void Reset()
		{
			foreach (GameObject go in EngineState.objects.ToArray()) if (go.transform.parentT == null) EngineState.DestroyNow(go);
			EngineState.objects.Clear(); EngineState.behaviours.Clear(); EngineState.coroutines.Clear();
			EngineState.invokes.Clear(); EngineState.destroyQueue.Clear();
			EngineState.pendingLevel = -1; EngineState.pendingOp = null; EngineState.frameCount = 0;
			Time.ResetClock();
			Input.ResetInput();
			Resources.cache.Clear();
			LevelLoading = null;
			Exceptions.Clear();
			OpenedURLs.Clear();
		}

		// A GameObject outside the scene (never updated or found), for building prefab hierarchies.
		public static GameObject NewPrefabObject(string name) => new GameObject(name, false);

		public static void SetMouse(Vector3 screenPosition, bool held) { Input.pendingPos = screenPosition; Input.pendingHeld = held; }

		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Quit()
		{
			foreach (MonoBehaviour mb in EngineState.behaviours.ToArray())
				if (Object.Alive(mb) && mb.awoken) EngineState.Message(mb, "OnApplicationQuit");
		}

		public static void Frame() => EngineState.Frame();
	}

	static class EngineState
	{
		internal class Invocation { internal MonoBehaviour owner; internal string method; internal double due; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static int frameCount, pendingLevel = -1;
		internal static AsyncOperation pendingOp;
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static void Frame()
		{
			frameCount++;
			Time.Advance(EngineHost.FrameTime);
			if (pendingLevel >= 0) LoadLevelNow();
			Input.Apply();
			for (int pass = 0; pass < 8; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (Live(mb) && !mb.started && mb.awoken && mb.enabledF)
					{
						any = true; mb.started = true;
						if (Message(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, "Start");
					}
				if (!any) break;
			}
			while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6)
			{
				Time.fixedTimeD += Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb) && mb.started && mb.enabledF) Message(mb, "FixedUpdate");
			}
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb) && mb.started && mb.enabledF) Message(mb, "Update");
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.due > Time.timeD + 1e-6 || !invokes.Remove(inv) || !Object.Alive(inv.owner)) continue;
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, 0);
				if (m != null) Call(inv.owner, m, null); else Debug.LogError("Trying to Invoke method: " + inv.method + " couldn't be called.");
			}
			foreach (Coroutine c in coroutines.ToArray()) if (Ready(c)) Step(c);
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.wasActive) foreach (Component c in go.comps.ToArray()) if (!c.destroyed) c.Tick(Time.deltaTime);
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb) && mb.started && mb.enabledF) Message(mb, "LateUpdate");
			foreach (var kv in destroyQueue.ToArray())
				if (kv.Value <= Time.timeD + 1e-6) { destroyQueue.Remove(kv); DestroyNow(kv.Key); }
			Compact();
		}

		static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.go != null && mb.go.wasActive;

		internal static void LoadLevelNow()
		{
			int index = pendingLevel; AsyncOperation op = pendingOp;
			pendingLevel = -1; pendingOp = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentT == null && !go.kept) DestroyNow(go);
			destroyQueue.RemoveAll(kv => !Object.Alive(kv.Key));
			Compact();
			Time.timeSinceLevelLoadD = 0;
			try { EngineHost.LevelLoading?.Invoke(index); }
			catch (Exception e) { LogException(e); }
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Live(mb) && mb.awoken) Message(mb, "OnLevelWasLoaded", index);
			if (op != null) op.done = true;
		}

		// ---- activation and destruction ----
		internal static void RefreshActive(GameObject go)
		{
			if (go.destroyed) return;
			bool now = go.inScene && go.activeInHierarchy;
			if (now != go.wasActive)
			{
				go.wasActive = now;
				foreach (Component c in go.comps.ToArray())
					if (c is MonoBehaviour mb) { if (!mb.destroyed) { if (now) Activate(mb); else Deactivate(mb); } }
					else if (now && !c.destroyed) c.Activated();
			}
			foreach (Transform k in go.transform.children.ToArray()) RefreshActive(k.gameObject);
		}

		internal static void Activate(MonoBehaviour mb)
		{
			if (!mb.go.wasActive || mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
			if (mb.go.wasActive && !mb.destroyed && mb.enabledF && !mb.enableCalled) { mb.enableCalled = true; Message(mb, "OnEnable"); }
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (mb.enableCalled) { mb.enableCalled = false; Message(mb, "OnDisable"); }
			StopCoroutines(mb, c => true);
		}

		internal static void EnableChanged(MonoBehaviour mb)
		{
			if (mb.go == null || !mb.go.wasActive || !mb.awoken || mb.destroyed) return;
			if (mb.enabledF && !mb.enableCalled) { mb.enableCalled = true; Message(mb, "OnEnable"); }
			else if (!mb.enabledF && mb.enableCalled) { mb.enableCalled = false; Message(mb, "OnDisable"); }
		}

		internal static IEnumerable<Transform> Subtree(Transform t)
		{
			var list = new List<Transform>();
			void Walk(Transform x) { list.Add(x); foreach (Transform k in x.children.ToArray()) Walk(k); }
			Walk(t);
			return list;
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go)
			{
				var tree = Subtree(go.transform).ToList();
				foreach (Transform t in tree)
					foreach (Component c in t.gameObject.comps.ToArray())
						if (c is MonoBehaviour mb && mb.enableCalled) { mb.enableCalled = false; Message(mb, "OnDisable"); }
				foreach (Transform t in tree)
					foreach (Component c in t.gameObject.comps.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Message(mb, "OnDestroy");
				foreach (Transform t in tree)
				{
					t.gameObject.wasActive = false;
					foreach (Component c in t.gameObject.comps) { c.destroyed = true; if (c is MonoBehaviour mb) StopAll(mb); }
					t.gameObject.destroyed = true;
				}
				go.transform.parentT?.children.Remove(go.transform);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					if (mb.enableCalled) { mb.enableCalled = false; Message(mb, "OnDisable"); }
					if (mb.awoken) Message(mb, "OnDestroy");
					StopAll(mb);
				}
				comp.destroyed = true;
				comp.go?.comps.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void StopAll(MonoBehaviour mb)
		{
			StopCoroutines(mb, c => true);
			invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
		}

		// ---- reflection calls ----
		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			if (methodCache.TryGetValue((t, name, args), out MethodInfo m)) return m;
			for (Type x = t; x != null && x != typeof(MonoBehaviour) && m == null; x = x.BaseType)
				m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition);
			return methodCache[(t, name, args)] = m;
		}

		internal static object Message(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = arg == null ? FindMethod(mb.GetType(), name, 0) : FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
			if (m == null) return null;
			return Call(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				if (args != null && ps.Length == 1 && args[0] != null && !ps[0].ParameterType.IsInstanceOfType(args[0]))
					args = new[] { Convert.ChangeType(args[0], ps[0].ParameterType) };
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			catch (Exception e) { LogException(e); }
			return null;
		}

		internal static void LogException(Exception e)
		{
			EngineHost.Exceptions.Add(e);
			Debug.LogException(e);
		}

		internal static Type Concrete(Type t)
		{
			if (!t.IsAbstract) return t;
			return t.Assembly.GetTypes().Where(x => !x.IsAbstract && t.IsAssignableFrom(x)).OrderBy(x => x.Name.Length).ThenBy(x => x.Name).FirstOrDefault() ?? t;
		}

		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
		}

		// What a scene or prefab would have given the serialized fields: empty arrays, lists and strings, and (optionally) blank art.
		internal static void FillSerialized(MonoBehaviour mb)
		{
			foreach (FieldInfo f in Cloner.Fields(mb.GetType(), typeof(MonoBehaviour)))
			{
				if (!Cloner.IsSerialized(f) || f.GetValue(mb) != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(mb, "");
				else if (ft.IsArray && Cloner.Serializable(ft)) f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && Cloner.Serializable(ft)) f.SetValue(mb, Activator.CreateInstance(ft));
				else if (!typeof(Object).IsAssignableFrom(ft) && Cloner.Serializable(ft)) f.SetValue(mb, New(ft));
				else if (EngineHost.FillArtFields && f.DeclaringType.Assembly != typeof(Object).Assembly && !f.IsDefined(typeof(HideInInspector), true)
					&& (ft == typeof(GameObject) || ft == typeof(Transform) || (typeof(Component).IsAssignableFrom(ft) && ft.Assembly != f.DeclaringType.Assembly && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour))))
				{
					// Unity leaves an unset reference field null. Here a child named after the
					// field is made under the behaviour, and the field gets that child, its
					// transform or a component added to it.
					var child = new GameObject(f.Name, mb.go.inScene);
					child.transform.SetParent(mb.transform, false);
					if (ft == typeof(GameObject)) f.SetValue(mb, child);
					else if (ft == typeof(Transform)) f.SetValue(mb, child.transform);
					else f.SetValue(mb, child.AddComponent(ft));
				}
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!Object.Alive(mb) || mb.go == null || !mb.go.wasActive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (mb?.go != null ? mb.go.name : "?") + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine, method = method };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static bool OwnerLive(Coroutine c) => Object.Alive(c.owner) && c.owner.go.wasActive;

		static bool Ready(Coroutine c)
		{
			if (c.done) return false;
			if (!OwnerLive(c)) { c.done = true; return false; }
			if (c.lastFrame >= frameCount) return false;
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.timeD + 1e-6 >= c.resumeAt;
				case Coroutine cc: return cc.done;
				case AsyncOperation op: return op.done;
				default: return true;
			}
		}

		static void Step(Coroutine c)
		{
			if (c.done) return;
			c.lastFrame = frameCount;
			object cur;
			try
			{
				if (!c.routine.MoveNext()) { Finish(c); return; }
				cur = c.routine.Current;
			}
			catch (Exception e) { c.done = true; LogException(e); return; }
			if (c.done) return;
			if (cur is IEnumerator inner) cur = StartCoroutine(c.owner, inner, null);
			c.wait = cur;
			if (cur is WaitForSeconds w) c.resumeAt = Time.timeD + w.seconds;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			foreach (Coroutine w in coroutines.ToArray())
				if (!w.done && ReferenceEquals(w.wait, c) && w.lastFrame < frameCount && OwnerLive(w)) Step(w);
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, mb) && match(c)) c.done = true;
		}
	}

	public static class Time
	{
		internal static double timeD, timeSinceLevelLoadD, fixedTimeD;
		/// <summary>
		/// This is fixed at 0.02 s and game code cannot reach it, unlike Unity, where
		/// Time.fixedDeltaTime is public and can be set.
		/// </summary>
		internal const float fixedDeltaTime = 0.02f;
		/// <summary>
		/// This is internal here, so game code cannot read Time.time, which Unity makes public.
		/// </summary>
		internal static float time => (float)timeD;
		public static float deltaTime { get; private set; }
		public static float timeSinceLevelLoad => (float)timeSinceLevelLoadD;
		internal static void Advance(float frame)
		{
			// deltaTime is always the host's fixed frame length (EngineHost.FrameTime, 1/30 s
			// unless changed), not the measured frame time that Unity reports.
			deltaTime = frame;
			timeD += frame; timeSinceLevelLoadD += frame;
		}
		internal static void ResetClock() { timeD = timeSinceLevelLoadD = fixedTimeD = 0; deltaTime = 0; }
	}
}
