/*
 * Copies the public color, color2 and scale onto txt every frame, in the editor too, and commits
 * only when one of them differs. On enable, color is reset to col_yellow with zero alpha.
 */
using UnityEngine;

[ExecuteInEditMode]
public class textUpdate : MonoBehaviour {
	[SerializeField]
	tk2dTextMesh txt;
	public Color color = Color.white;
	public Color color2 = Color.white;
	public Vector3 scale = Vector3.one;
	public Color col_yellow = Color.white;
	public Color col_grey = Color.white;
	void OnEnable(){
		color = new Color(col_yellow.r,col_yellow.g,col_yellow.b,0);
	}
	void OnDisable(){
	}
	// Update is called once per frame
	void Update () {
		if(txt != null){
			if(txt.color != color || txt.color2 != color2 || txt.scale != scale){
				if(txt.color != color){
					txt.color = color;
				}
				if(txt.color2 != color2){
					txt.color2 = color2;
				}
				if(txt.scale != scale){
					txt.scale = scale;
				}
				
				txt.Commit();
			}
		}
	}
}
