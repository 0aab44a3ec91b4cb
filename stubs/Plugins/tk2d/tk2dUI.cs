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

// Value runs from 0 (top) to 1 (end) and lifts contentContainer by that share of the content that does not fit the
// visible length; the area's scrollbar sets it.
public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength, VisibleAreaLength;
	public GameObject contentContainer;
	public tk2dUIScrollbar scrollBar;
	float value;

	public float Value
	{
		get { return value; }
		set
		{
			this.value = Mathf.Clamp01(value);
			Vector3 p = contentContainer.transform.localPosition;
			contentContainer.transform.localPosition = new Vector3(p.x, this.value * Mathf.Max(0f, ContentLength - VisibleAreaLength), p.z);
		}
	}

	void OnEnable() { if (scrollBar != null) scrollBar.OnScroll += Scrolled; }
	void OnDisable() { if (scrollBar != null) scrollBar.OnScroll -= Scrolled; }
	void Scrolled(tk2dUIScrollbar bar) { Value = bar.Value; }
}

// A vertical scrollbar whose top is at its own position: a press on its bar (barUIItem) sets Value to the pressed
// point's share of scrollBarLength below the top.
public class tk2dUIScrollbar : MonoBehaviour
{
	public tk2dUIItem barUIItem;
	public float scrollBarLength;
	public float Value;
	public event Action<tk2dUIScrollbar> OnScroll;

	void OnEnable() { barUIItem.OnDown += ScrollToPress; }
	void OnDisable() { barUIItem.OnDown -= ScrollToPress; }
	void ScrollToPress()
	{
		Value = Mathf.Clamp01((transform.position.y - Camera.main.ScreenToWorldPoint(Input.mousePosition).y) / scrollBarLength);
		OnScroll?.Invoke(this);
	}
}
