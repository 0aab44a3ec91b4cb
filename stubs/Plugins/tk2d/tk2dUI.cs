// Stands in for tk2d's UI items: a press and release of the engine's mouse over the item's collider fires its events
// and its send-message hooks.
using System;
using System.Reflection;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown, OnUp, OnClick, OnRelease;
	public event Action<tk2dUIItem> OnClickUIItem;
	// The inspector's send-message hooks: the named method of sendMessageTarget's behaviours runs on the event.
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "", SendMessageOnClickMethodName = "";
	bool isDown;

	void Send(string method)
	{
		if (sendMessageTarget == null || method == "") return;
		foreach (MonoBehaviour mb in sendMessageTarget.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try { m?.Invoke(mb, null); }
			catch (TargetInvocationException e) { EngineHost.Exceptions.Add(e.InnerException); Debug.LogException(e.InnerException); }
		}
	}

	// True when the front-most collider under the mouse belongs to this item (or to a child without its own item).
	bool IsUnderMouse()
	{
		Camera cam = Camera.main;
		RaycastHit hit;
		if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit)) return false;
		for (Transform t = hit.collider.transform; t != null; t = t.parent)
		{
			tk2dUIItem item = t.GetComponent<tk2dUIItem>();
			if (item != null) return item == this;
		}
		return false;
	}

	void Update()
	{
		if (!isDown && Input.GetMouseButtonDown(0) && IsUnderMouse())
		{
			isDown = true;
			OnDown?.Invoke();
			Send(SendMessageOnDownMethodName);
		}
		else if (isDown && Input.GetMouseButtonUp(0))
		{
			isDown = false;
			OnUp?.Invoke();
			if (IsUnderMouse()) { OnClick?.Invoke(); OnClickUIItem?.Invoke(this); Send(SendMessageOnClickMethodName); }
			OnRelease?.Invoke();
		}
	}

	void OnDisable() { isDown = false; }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;
}
