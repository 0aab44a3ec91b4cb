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
		public AudioSource audio => go.audio;
		public ParticleSystem particleSystem => go.particleSystem;
		public Camera camera => go.camera;

		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);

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
		public bool useGUILayout = true;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => EngineState.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineState.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = EngineState.Call(this, m, value == null ? null : new[] { value });
			return r is IEnumerator e ? EngineState.StartCoroutine(this, e, methodName) : null;
		}
		public void StopCoroutine(string methodName) => EngineState.StopCoroutines(this, c => c.method == methodName);
		public void StopCoroutine(IEnumerator routine) => EngineState.StopCoroutines(this, c => ReferenceEquals(c.routine, routine));
		public void StopCoroutine(Coroutine routine) => EngineState.StopCoroutines(this, c => ReferenceEquals(c, routine));
		public void StopAllCoroutines() => EngineState.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => EngineState.invokes.Add(new EngineState.Invocation { owner = this, method = methodName, due = Time.time + time, rate = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineState.invokes.Add(new EngineState.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
		public void CancelInvoke() => EngineState.invokes.RemoveAll(i => i.owner == (object)this);
		public void CancelInvoke(string methodName) => EngineState.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
		public bool IsInvoking() => EngineState.invokes.Exists(i => i.owner == (object)this);
		public bool IsInvoking(string methodName) => EngineState.invokes.Exists(i => i.owner == (object)this && i.method == methodName);
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
		public RequireComponent(Type t, Type t2, Type t3) { m_Type0 = t; m_Type1 = t2; m_Type2 = t3; }
	}
}
