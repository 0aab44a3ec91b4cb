// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (coroutines, Invoke) and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform => go?.transform;
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) => go.CompareTag(t);

		public Renderer renderer => go.renderer;
		public Collider collider => go.collider;
		public Animation animation => go.animation;

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

		internal virtual void CopyFrom(Component src, Dictionary<object, object> map)
		{
			Type stop = this is MonoBehaviour ? typeof(MonoBehaviour) : typeof(Component);
			foreach (FieldInfo f in Cloner.Fields(GetType(), stop))
			{
				object v = f.GetValue(src);
				if (f.DeclaringType.Assembly == typeof(Component).Assembly)
					f.SetValue(this, v is Object o && map.TryGetValue(o, out object m) ? m : v);
				else if (Cloner.IsSerialized(f) && Cloner.Serializable(f.FieldType))
					f.SetValue(this, Cloner.Copy(v, map, 0));
			}
			if (this is Behaviour b) b.enabledF = ((Behaviour)src).enabledF;
			AfterClone();
		}
		internal virtual void AfterClone() { }
		internal virtual void Tick(float dt) { }
		internal virtual void Activated() { }
	}

	public class Behaviour : Component
	{
		internal bool enabledF = true;
		public bool enabled
		{
			get { return enabledF; }
			set
			{
				if (enabledF == value) return;
				enabledF = value;
				if (this is MonoBehaviour mb) EngineState.EnableChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableCalled;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => EngineState.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = EngineState.FindMethod(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = EngineState.Call(this, m, null);
			return r is IEnumerator e ? EngineState.StartCoroutine(this, e, methodName) : null;
		}
		public void StopCoroutine(string methodName) => EngineState.StopCoroutines(this, c => c.method == methodName);
		public void StopAllCoroutines() => EngineState.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => EngineState.invokes.Add(new EngineState.Invocation { owner = this, method = methodName, due = Time.time + time });
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is ignored here, while in Unity it places the script in the editor's Add
		/// Component menu.
		/// </summary>
		public AddComponentMenu(string menuName) { }
	}
}
