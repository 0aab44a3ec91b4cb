// Stand-in for the Unity engine: Object (null-on-destroy, Instantiate as deep copy, Destroy) and GameObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		readonly int id = nextId++;
		internal bool destroyed;
		string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }
		internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => o == null ? !Alive(this) : ReferenceEquals(this, o);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		internal virtual Object CloneAsset() => (Object)MemberwiseClone();

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, position, rotation);
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj)) return;
			EngineState.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) => EngineState.DestroyNow(obj);
		/// <summary>
		/// allowDestroyingAssets is ignored, so both overloads make the same call; Unity refuses to
		/// destroy an asset when it is false and reports an error.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineState.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			// Any live GameObject, child or root, is marked kept; Unity keeps only root
			// GameObjects and warns when given a child.
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (Alive(go)) go.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool selfActive = true, inScene, kept, wasActive;
		string tagName = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool scene)
		{
			this.name = name;
			inScene = scene;
			transform = new Transform();
			transform.gameObject = this;
			comps.Add(transform);
			if (scene) { EngineState.objects.Add(this); wasActive = true; }
		}

		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted and null becomes Untagged, unlike Unity, which reports an error
		/// for a tag that is not defined.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		public bool CompareTag(string t) => tagName == t;
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (destroyed) return;
			selfActive = value;
			EngineState.RefreshActive(this);
		}
		public void SetActiveRecursively(bool state)
		{
			if (destroyed) return;
			SetFlags(transform, state);
			EngineState.RefreshActive(this);
		}
		static void SetFlags(Transform t, bool state)
		{
			t.gameObject.selfActive = state;
			foreach (Transform c in t.children.ToArray()) SetFlags(c, state);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == null || destroyed) return null;
			if (type == typeof(Transform)) return transform;
			if (type.IsAbstract) type = EngineState.Concrete(type);
			var c = (Component)EngineState.New(type);
			c.gameObject = this;
			comps.Add(c);
			if (c is MonoBehaviour mb)
			{
				if (inScene) EngineState.behaviours.Add(mb);
				EngineState.FillSerialized(mb);
				if (wasActive) EngineState.Activate(mb);
			}
			else if (wasActive) c.Activated();
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type, false).FirstOrDefault();
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			Collect(transform, type, includeInactive, list);
			return list.ToArray();
		}
		static void Collect(Transform t, Type type, bool inactive, List<Component> list)
		{
			if (!inactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.comps) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform k in t.children.ToArray()) Collect(k, type, inactive, list);
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Animation animation => GetComponent<Animation>();

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains('/'))
			{
				string path = name.TrimStart('/'); int cut = path.IndexOf('/');
				string rootName = path.Substring(0, cut), rest = path.Substring(cut + 1);
				foreach (GameObject go in EngineState.objects.ToArray())
					if (!go.destroyed && go.transform.parentT == null && go.name == rootName && go.activeInHierarchy)
					{
						Transform t = go.transform.Find(rest);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in EngineState.objects.ToArray())
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) =>
			EngineState.objects.FirstOrDefault(go => !go.destroyed && go.tagName == tag && go.activeInHierarchy);
	}

	static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) return original.CloneAsset();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Transform src = srcGo.transform;
			GameObject root = CopyTree(src, null, map);
			root.name = srcGo.name + "(Clone)";
			root.transform.localPosition = pos ?? src.position;
			root.transform.localRotation = rot ?? src.rotation;
			foreach (var kv in map.ToArray())
				if (kv.Key is Component sc && !(sc is Transform)) ((Component)kv.Value).CopyFrom(sc, map);
			EngineState.RefreshActive(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(Transform src, Transform parent, Dictionary<object, object> map)
		{
			GameObject s = src.gameObject;
			var go = new GameObject(s.name, true) { layer = s.layer, tag = s.tag, selfActive = s.selfActive, wasActive = false };
			map[s] = go; map[src] = go.transform;
			if (parent != null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
			go.transform.localPosition = src.localPosition; go.transform.localRotation = src.localRotation; go.transform.localScale = src.localScale;
			foreach (Component c in s.comps)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)EngineState.New(c.GetType());
				nc.gameObject = go;
				go.comps.Add(nc);
				map[c] = nc;
				if (nc is MonoBehaviour mb) EngineState.behaviours.Add(mb);
			}
			foreach (Transform k in src.children.ToArray()) if (!k.gameObject.destroyed) CopyTree(k, go.transform, map);
			return go;
		}

		internal static bool IsSerialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType);

		internal static IEnumerable<FieldInfo> Fields(Type t, Type stop)
		{
			for (; t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
		}

		internal static bool Serializable(Type t) =>
			t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
			(t.IsValueType && t.Namespace == "UnityEngine") ||
			(t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType())) ||
			(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])) ||
			(!t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !typeof(IEnumerable).IsAssignableFrom(t));

		internal static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
			if (depth > 7) return null;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList l && t.IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in l) nl.Add(Copy(e, map, depth + 1));
				return nl;
			}
			object n = t.IsValueType ? v : Activator.CreateInstance(t, true);
			foreach (FieldInfo f in Fields(t, null))
				if (IsSerialized(f) && Serializable(f.FieldType)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
			return n;
		}
	}
}
