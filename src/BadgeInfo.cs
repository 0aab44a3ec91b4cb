/*
 * Fills one badge slot from BadgeListener.GainedBadges, either lit with name, description, gold
 * price, animation and particles, or darkened with its texts hidden. Start chooses between INI and
 * RenderOff by comparing id with the gained count, and EndAnim undoes the animator subscription
 * that INI makes.
 */
using UnityEngine;

public class BadgeInfo : MonoBehaviour {
	/// <summary>
	/// Index into BadgeListener.GainedBadges: with two badges gained, slots 0 and 1 show badges and
	/// any higher id renders off.
	/// </summary>
	public int id;

	[SerializeField] private ParticleSystem ps;
	[SerializeField] private GameObject iconGold;
	[SerializeField] private tk2dTextMesh tMesh_goldPrice;
	[SerializeField] private tk2dTextMesh tMesh_name;
	[SerializeField] private tk2dTextMesh tMesh_Description;
	[SerializeField] private tk2dSpriteAnimator anim;
	[SerializeField] private tk2dBaseSprite bg;
	[SerializeField] private tk2dBaseSprite icon;

	/// <summary>
	/// A slot of the game-over screen: the run's id-th gained badge, or the slot shown as not earned.
	/// </summary>
	void Start(){
		if (id < BadgeListener.GainedBadges.Count) INI(BadgeListener.GainedBadges[id]);
		else RenderOff();
	}

	public void INI(Badge BadgeInfo){
		bg.color = new Color(1f,1f,1f,1f);
		icon.color = new Color(1f,1f,1f,1f);

		// EndAnim removes this handler when the clip completes, so each INI adds one subscription
		// that lasts for one play.
		anim.AnimationCompleted += EndAnim;
		anim.gameObject.SetActive(true);
		anim.Play();
		// The localized entry is split on '#': the part before it is the name and the part after
		// is the description, so each entry needs at least one '#'.
		string[] a = res.localization["badges"][BadgeInfo.descriptionID].Split(new char[]{'#'});
		tMesh_name.text = a[0];
		tMesh_name.Commit();
		tMesh_Description.text = a[1];
		tMesh_Description.Commit();
		iconGold.SetActive(true);
		tMesh_goldPrice.text = BadgeInfo.goldPrice.ToString();
		tMesh_goldPrice.Commit();
		tMesh_name.gameObject.SetActive(true);
		tMesh_Description.gameObject.SetActive(true);
		tMesh_goldPrice.gameObject.SetActive(true);
		iconGold.gameObject.SetActive(true);
		ps.Play(true);
		Tween.Scale<GameObject>(this.gameObject,1f,1.15f,0.2f,null,EasingType.Sine,Easing.EaseWithReturn);
	} 

	/// <summary>
	/// Shades background and icon black at 80% alpha and hides the animator, texts and gold icon
	/// that INI turns on.
	/// </summary>
	public void RenderOff(){
		bg.color = new Color(0f,0f,0f,0.8f);
		icon.color = new Color(0f,0f,0f,0.8f);
		anim.gameObject.SetActive(false);
		tMesh_name.gameObject.SetActive(false);
		tMesh_Description.gameObject.SetActive(false);
		tMesh_goldPrice.gameObject.SetActive(false);
		iconGold.gameObject.SetActive(false);
	}
	/// <summary>
	/// The anim parameter is the animator that raised the event; hiding it ends the one-shot
	/// effect.
	/// </summary>
	private void EndAnim(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip){
		anim.gameObject.SetActive(false);
		anim.AnimationCompleted -= EndAnim;
	}
}
