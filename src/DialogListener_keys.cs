/*
 * Shows one dungeon's collected and maximum key counts as "collected/max" text on a tk2d text
 * mesh.
 */
using UnityEngine;

public class DialogListener_keys : MonoBehaviour {

	[SerializeField]
	private tk2dTextMesh text;

	public void INI(int dungeonINFO_index)
	{
		text.text = res.dungeonInfos[dungeonINFO_index].keys_amount + "/" + res.dungeonInfos[dungeonINFO_index].keys_amountMax;
		text.Commit();
	}
}
