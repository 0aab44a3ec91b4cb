/*
 * Fills six text columns with a per-level table of HP and attack for three stat profiles, beside a
 * column of level numbers 1 to LEVELS-1. Each row scales the current baseHP and baseAT, then grows
 * them: HP by 2 every level, attack by 1 every third level.
 */
using UnityEngine;

public class calculations :MonoBehaviour {
	public tk2dTextMesh levelTxt;
	public tk2dTextMesh wHPt;
	public tk2dTextMesh wATt;

	public tk2dTextMesh rHPt;
	public tk2dTextMesh rATt;

	public tk2dTextMesh mHPt;
	public tk2dTextMesh mATt;

	public int baseHP;
	public int baseAT;

	public int LEVELS;

	public void Start(){
		for(int i = 1; i < LEVELS; i++){
			levelTxt.text += i + "\n";

			// maxChars is raised to the text length so the growing multi-line text is not cut off.
			levelTxt.maxChars = levelTxt.text.Length;

			levelTxt.Commit();
		}

		
		int wHP = baseHP;
		int wAT = baseAT;

		int rHP = baseHP;
		int rAT = baseAT;

		int mHP = baseHP;
		float mAT = baseAT;

		// For example, baseHP 10 and baseAT 4 give the first row 15, 2, 13, 3, 5, 6 (4 × 0.7 = 2.8
		// rounds to 3), and the next row starts from baseHP 12.
		for(int i = 1; i < LEVELS; i++){
			wHP = Mathf.RoundToInt(baseHP * 1.5f);
			wAT = Mathf.RoundToInt(baseAT * 0.5f);

			rHP = Mathf.RoundToInt(baseHP * 1.3f);
			rAT = Mathf.RoundToInt(baseAT * 0.7f);

			mHP = Mathf.RoundToInt(baseHP * 0.5f);
			mAT = Mathf.RoundToInt(baseAT * 1.5f);

			baseHP += 2;

			if(i % 3 == 0){
				baseAT+=1;
			}

			wHPt.text += wHP + "\n";

			wHPt.maxChars = wHPt.text.Length;

			wHPt.Commit();

			wATt.text += wAT + "\n";

			wATt.maxChars = wATt.text.Length;

			wATt.Commit();

			rHPt.text += rHP + "\n";

			rHPt.maxChars = rHPt.text.Length;

			rHPt.Commit();

			rATt.text += rAT + "\n";

			rATt.maxChars = rATt.text.Length;	

			rATt.Commit();

			mHPt.text += mHP + "\n";
			mHPt.maxChars = mHPt.text.Length;
			mHPt.Commit();

			mATt.text += mAT + "\n";

			mATt.maxChars = mATt.text.Length;

			mATt.Commit();
		}
	}
}
