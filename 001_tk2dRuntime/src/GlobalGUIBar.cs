using UnityEngine;

/// <summary>
/// One value of the world map's top bar (gold, runes, hearts): its object, the value label and,
/// for hearts, the refill countdown label.
/// </summary>
[System.Serializable]
public class GlobalGUIBar
{
	public GameObject selfObject;
	public tk2dTextMesh tMesh_value;
	public tk2dTextMesh tMesh_timer;

	public void SetText(string text)
	{
		tMesh_value.text = text;
		tMesh_value.maxChars = text.Length;
		tMesh_value.Commit();
	}

	public void SetTimer(string text)
	{
		tMesh_timer.gameObject.SetActive(true);
		tMesh_timer.text = text;
		tMesh_timer.maxChars = text.Length;
		tMesh_timer.Commit();
	}
}
