/*
 * Every frame, in edit mode too, copies the public color and scale fields onto the assigned sprite
 * and text mesh. It rebuilds or commits only when a value differs, so changing these fields drives
 * what the objects render.
 */
using UnityEngine;

// adapter to make this class capable to cross parameters from either sprite and text


[ExecuteInEditMode]
public class tk2dAnimationAdapter : MonoBehaviour
{	
	public tk2dBaseSprite sprite;
	[SerializeField] private tk2dTextMesh textMesh;

	public Color colorSprite=Color.white, colorTxt1=Color.white, colorTxt2=Color.white;
	public Vector3 scaleSprite=Vector3.one,scaleTxt=Vector3.one;
	
	void Start(){
	}

	void Update(){
		DoUpdate();
	}
	
	void DoUpdate(){
		if(sprite!=null){
			if(sprite.color!=colorSprite || sprite.scale!=scaleSprite){
				sprite.color=colorSprite;
				sprite.scale=scaleSprite;
				sprite.Build();
			}
		}
		if(textMesh!=null){
			// Only differing properties are assigned, and then Commit runs once.
			if(textMesh.color!=colorTxt1 || textMesh.color2!=colorTxt2 || textMesh.scale!=scaleTxt){
				if(textMesh.color!=colorTxt1) textMesh.color=colorTxt1;
				if(textMesh.color2!=colorTxt2) textMesh.color2=colorTxt2;
				if(textMesh.scale!=scaleTxt) textMesh.scale=scaleTxt;
				textMesh.Commit();
			}
		}
	}
	
}
