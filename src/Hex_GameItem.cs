/*
 * Lets a dungeon-item hex record its owning block and whether its popup is open; DestroyHex frees
 * that block, spawns a death effect there and deletes the hex object.
 */
using System.Collections;
using UnityEngine;

public class Hex_GameItem : MonoBehaviour
{
	[SerializeField] private tk2dSprite sprite_icon;

	public block parentBlock;

	private Hashtable hash;

	public bool isOpened;

	public void INI(block bl)
	{
		this.parentBlock = bl;
	}

	public void Open()
	{
		if(!isOpened)
		{		
			isOpened = true;
		}
	}

	public void DestroyHex()
	{
		parentBlock.openAction = parentBlock.free;

		Vector3 _pos = parentBlock.blockObject.transform.position;

		res.pools["efx_deadTotem"].Spawn(new Vector3(_pos.x, _pos.y, -60f), Quaternion.identity);

		parentBlock.TempObjectsDict["hex_dungeonItem"].deleteObject();
	}
}
