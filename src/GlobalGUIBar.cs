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
		creatureGUI.SetText(tMesh_value, text);
	}

	public void SetTimer(string text)
	{
		tMesh_timer.gameObject.SetActive(true);
		creatureGUI.SetText(tMesh_timer, text);
	}
}
