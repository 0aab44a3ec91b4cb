// Stands in for tk2d's text mesh: keeps the text and its look; nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Color color2 = Color.white;
	public bool useGradient;
	public Vector3 scale = Vector3.one;
	public int maxChars = 16;

	public void Commit() { }
}
