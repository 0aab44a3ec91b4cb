// Stand-in for the Unity engine: Camera, Input, Screen, colliders and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		internal static Vector3 pendingPos, pos;
		internal static bool pendingHeld, held, down, up;
		internal static void Apply()
		{
			pos = pendingPos;
			down = pendingHeld && !held; up = !pendingHeld && held; held = pendingHeld;
		}
		internal static void ResetInput() { pendingPos = pos = Vector3.zero; pendingHeld = held = down = up = false; }
		public static Vector3 mousePosition => pos;
		/// <summary>
		/// Only button 0 is tracked; other buttons always give false in this stub, unlike Unity,
		/// which reports the right and middle buttons too.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
	}

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
	}


	// Screen space is in pixels with (0,0) at the bottom left; the camera's position is the world point seen at the
	// bottom-left pixel, and one pixel is 2*orthographicSize/Screen.height world units (1 by default).
	public class Camera : Behaviour
	{
		public float orthographicSize = 480f;
		float Unit => 2f * orthographicSize / Screen.height;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineState.objects)
					if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}
		public static Camera mainCamera => main;

		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation * new Vector3(p.x * Unit, p.y * Unit, p.z);
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.rotation * Vector3.forward);
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		public Vector3 point, normal;
		public float distance;
		public Collider collider => hitCollider;
		public Transform transform => hitCollider != null ? hitCollider.transform : null;
	}

	public abstract class Collider : Component
	{
		internal bool enabledF = true;
		public bool enabled { get { return enabledF; } set { enabledF = value; } }
		// A tap reaches the front-most collider under it: a collider's own cast answers only where no other collider
		// lies in front, so a full-screen message or block takes the taps under it.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default;
			if (!enabledF || !gameObject.activeInHierarchy || !HitTest(ray, distance, ref hitInfo)) return false;
			// Unlike Unity, whose Collider.Raycast tests this collider alone and ignores all
			// others, this stub refuses the hit when a collider lies nearer.
			RaycastHit[] all = Physics.RaycastAll(ray, distance);
			return all.Length == 0 || all[0].distance >= hitInfo.distance;
		}
		internal virtual bool HitTest(Ray ray, float distance, ref RaycastHit hit) => false;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
		internal override bool HitTest(Ray ray, float distance, ref RaycastHit hit)
		{
			if (size.x == 0 || size.y == 0) return false;
			Transform t = transform;
			Vector3 ls = t.lossyScale;
			if (ls.x == 0 || ls.y == 0) return false;
			Quaternion inv = Quaternion.Inverse(t.rotation);
			Vector3 o = inv * (ray.origin - t.position), d = inv * ray.direction;
			o = new Vector3(o.x / ls.x, o.y / ls.y, ls.z == 0 ? o.z : o.z / ls.z);
			d = new Vector3(d.x / ls.x, d.y / ls.y, ls.z == 0 ? d.z : d.z / ls.z);
			Vector3 min = center - extents, max = center + extents;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
				float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
				if (a > b) { float s = a; a = b; b = s; }
				tmin = Math.Max(tmin, a); tmax = Math.Min(tmax, b);
				if (tmin > tmax) return false;
			}
			if (tmax < 0) return false;
			Vector3 local = o + d * Math.Max(tmin, 0);
			Vector3 world = t.TransformPoint(local);
			float dist = Vector3.Distance(ray.origin, world);
			if (dist > distance) return false;
			// The normal is always the reversed ray direction in this stub, unlike Unity, which
			// reports the normal of the face that was hit.
			hit.hitCollider = this; hit.point = world; hit.distance = dist; hit.normal = -ray.direction;
			return true;
		}
	}


	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] all = RaycastAll(ray, distance, layerMask);
			hitInfo = all.Length > 0 ? all[0] : default;
			return all.Length > 0;
		}
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, distance, layerMask);
		internal static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (GameObject go in EngineState.objects.ToArray())
			{
				if (go.destroyed || !go.wasActive || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.comps)
				{
					if (!(c is Collider col) || c.destroyed || !col.enabledF) continue;
					RaycastHit h = default;
					if (col.HitTest(ray, distance, ref h)) hits.Add(h);
				}
			}
			// Hits are sorted nearest first here; Unity's Physics.RaycastAll gives them in no set
			// order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}
}
