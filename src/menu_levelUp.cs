/*
 * Level-up menu built on base_menu. childStart loads gVals.skillPoints into pointsLeft and sets
 * the localized labels. Each "learnSkill" message lowers pointsLeft by one, and its setter
 * refreshes the counter text. When the counter reaches zero, the menu exits.
 */
using UnityEngine;

public class menu_levelUp : base_menu {
	public	enum SKILL_TYPE {hp, at, sp, sh, msh};
	public const int PRICE = 1;
	private int _pointsLeft = 0;

	public tk2dTextMesh leib_levelUP;
	public tk2dTextMesh leib_pointsLeft;
	public tk2dTextMesh leib_points;

	/// <summary>
	/// The setter calls exitMenu on zero, so with 0 skill points the menu exits right from
	/// childStart. With 2 points, two learnSkill calls close it.
	/// </summary>
	public int pointsLeft {
		get {
			return _pointsLeft;
		} set {
			_pointsLeft = value;
			leib_points.text = _pointsLeft.ToString();
			leib_points.Commit();
			if (_pointsLeft == 0) {
				exitMenu();
			}
		}
	}

	public override void childStart() {
		pointsLeft = gameController.Instance.gVals.skillPoints;
		leib_pointsLeft.text = res.localization["LevelUpMenu"]["PointsLeft"];
		leib_pointsLeft.Commit();
		leib_levelUP.text = res.localization["LevelUpMenu"]["LevelUp"];
		leib_levelUP.Commit();
	}
	public override void OnEnable() {
		base.OnEnable();
		Messenger.AddListener<SKILL_TYPE>("learnSkill", learnSkill);
	}
	public override void OnDisable() {
		base.OnDisable();
		Messenger.RemoveListener<SKILL_TYPE>("learnSkill", learnSkill);
	}

	public void learnSkill(SKILL_TYPE skillType) {
		switch (skillType) {
			case SKILL_TYPE.hp:
			break;
			case SKILL_TYPE.at:
			break;
			case SKILL_TYPE.sp:
			break;
			case SKILL_TYPE.sh:
			break;
			case SKILL_TYPE.msh:
			break;
		}
		// Every skill type, including ones the switch doesn't match, costs one point.
		pointsLeft--;
	}


}
