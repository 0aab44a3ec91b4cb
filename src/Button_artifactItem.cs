/*
 * Armory slot for one artifact. Each button keeps two flags: its own isSelected marks the button
 * the armory currently shows info for (held in the static ArmoryClass.selectedArtifactButton), and
 * item.isSelected marks the artifact as equipped. The first click on a button makes it the focused
 * button and shows its info. A further click on the focused button toggles equipping, and
 * equipping first unequips whichever other button holds an equipped artifact of the same type. INI
 * does not assign click; Check or UnselectGlobal does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Button_artifactItem : MonoBehaviour {

	public clickDelegate click;
	public Artifact item;

	[SerializeField] private tk2dSprite sprBorder;
	public tk2dSprite sprIcon;
	[SerializeField] private GameObject obj_checker;
	[SerializeField] private GameObject obj_indicatorBroken;

	private string sprID;
	
	private bool isSelected;
	private bool isAnimating;
	public void INI(Artifact artifact){
		item=artifact;

		switch(item.artifact_type){
			case ARTIFACT_TYPE.weapon:
			sprID="border_item_1";
			break;
			case ARTIFACT_TYPE.armor:
			sprID="border_item_2";
			break;
			case ARTIFACT_TYPE.shield:
			sprID="border_item_3";
			break;
		}

		sprIcon.SetSprite(item.artifactSpriteID);

		obj_indicatorBroken.SetActive(false);
		obj_checker.SetActive(false);

		render(false);
	}

	/// <summary>
	/// Blocked artifacts show the locked icon and border. The border tint is dark gray for the
	/// focused button and black otherwise, and the checkmark follows item.isSelected.
	/// </summary>
	public void render(bool isAnimating=false){
		obj_checker.SetActive(false);

		sprBorder.SetSprite(sprID);
		
		if(item.isBlocked){
			obj_indicatorBroken.SetActive(false);
			sprIcon.color=new Color(1,1,1,1);
			obj_checker.SetActive(false);
			sprIcon.SetSprite("item_blocked");
			sprBorder.SetSprite("border_item_4");
		}else{
			sprIcon.SetSprite(item.artifactSpriteID);
			sprBorder.SetSprite(sprID);
			sprIcon.color=new Color(1,1,1,1);
			obj_indicatorBroken.SetActive(false);
		}


		// The animated path tweens the border tint and the checkmark scale; the else branch sets
		// them at once.
		if(isAnimating){
			StartCoroutine(coAnimation());
			if(isSelected){

				Tween.ChangeColor<tk2dBaseSprite>(sprBorder.gameObject,sprBorder.color,new Color(0.2f,0.2f,0.2f,1),0.2f,null,EasingType.Sine,Easing.EaseOut);
			}else{
				Tween.ChangeColor<tk2dBaseSprite>(sprBorder.gameObject,sprBorder.color,new Color(0.0f,0.0f,0.0f,1),0.2f,null,EasingType.Sine,Easing.EaseIn);
			}
			if(item.isSelected){
				obj_checker.SetActive(true);;
				Tween.Scale(obj_checker,1.0f,1.2f,0.3f,null,EasingType.Sine,Easing.EaseWithReturn);
			}else{
				Tween.Scale(obj_checker,1.0f,0.0f,0.2f,null,EasingType.Sine,Easing.EaseIn);
			}
		}else{
			obj_checker.active=item.isSelected?true:false;
			sprBorder.color=isSelected?new Color(0.2f,0.2f,0.2f,1):new Color(0,0,0,1);
		}
		
	}

	/// <summary>
	/// Rebinds to the stack entry with the same type and artifactID, so the button reflects the
	/// current stack, then clears focus.
	/// </summary>
	public void Check(){
		Artifact a=Artifact.ArtifactsInStack.Find(delegate(Artifact _item) {
			return _item.artifact_type==item.artifact_type && _item.artifactID==item.artifactID;
		});
		if(a!=null){
			item=a;
		}
		isSelected=false;
		click=Select;
		render(false);
	}

	void Select () {
		soundManager.playSound(Resources.Load("sounds/click") as AudioClip);
		// A blocked artifact only plays the bounce; neither flag changes.
		if(item.isBlocked){
			render(true);
			return;
		}
		// A click on the already focused button toggles whether its artifact is equipped.
		if(isSelected){
			if(!item.isSelected){

				// Finds another button whose artifact of the same type is equipped and unequips
				// it, so equipping here leaves no other equipped artifact of that type among
				// invButtons.
				Button_artifactItem old=ArmoryClass.Instance.invButtons.Find(delegate(Button_artifactItem _item) {
					return _item.item.artifact_type==item.artifact_type && _item.item.isSelected;
				});
				soundManager.playSound(res.music["stuff"]);
				if(old!=null){
					old.UnselectGlobal();
				}
				item.isSelected=true;
			}else{
				item.isSelected=false;
			}
		}else{
			if(ArmoryClass.selectedArtifactButton==null){
				ArmoryClass.selectedArtifactButton=this;
				ArmoryClass.selectedArtifactButton.isSelected=true;
				ArmoryClass.Instance.RenderInfo(false);

			}else{
				
				// If the static reference already points here while isSelected is false, only the
				// final render runs.
				if(ArmoryClass.selectedArtifactButton!=this){
					ArmoryClass.selectedArtifactButton.isSelected=false;
					ArmoryClass.selectedArtifactButton.render(false);
					ArmoryClass.selectedArtifactButton=this;
					isSelected=true;
					ArmoryClass.Instance.RenderInfo(false);

				}
			}
		}

		render(true);
	}

	/// <summary>
	/// Unequips the artifact without touching the button's focus flag.
	/// </summary>
	public void UnselectGlobal(){
		item.isSelected=false;
		click=Select;
		render(false);

	}

	
	/// <summary>
	/// The isAnimating guard keeps overlapping clicks from stacking the z offset; the button is
	/// moved one unit along z for the 0.2 s bounce and moved back.
	/// </summary>
	IEnumerator coAnimation(){
		if(isAnimating)
			yield break;

		isAnimating=true;
		transform.position-=new Vector3(0,0,1);
		Tween.Scale(gameObject,1.0f,1.1f,0.2f,null,EasingType.Quadratic,Easing.EaseWithReturn);
		yield return new WaitForSeconds(0.2f);
		transform.position+=new Vector3(0,0,1);
		isAnimating=false;
		
	}
}
