/*
 * Gives a block a pot with a random look. When opened, the pot picks a weighted outcome that sets
 * the parent block up as coins, aid, free or a monster. It then swaps in the matching fragments
 * sprite, spawns an effect and removes this component. INI must run before openPot, which uses the
 * sprite and fragments id that INI stores.
 */
using UnityEngine;

public class pot: MonoBehaviour
{
	block parentBlock;
	tk2dSprite selfSprite;
	string sprIdDestroyed;

	public void INI( block b )
	{
		parentBlock = b;
		// Random.Range on ints excludes 3, giving 0 to 2, which picks both the pot sprite and its
		// fragments sprite.
		int totemType = Random.Range(0, 3);
		selfSprite = GetComponent<tk2dSprite>();
		selfSprite.SetSprite( res.spriteAtlas["gameCollection"], "hex_pot_" + totemType );
		selfSprite.color = new Color(0, 0, 0, 1);
		sprIdDestroyed = "pot_" + totemType + "_fragments";

		parentBlock.TempObjectsDict.Add( "pot", new block.tempObject( parentBlock.blockObject, "sprite", 1 ) );
	}

	public void openPot( block parentBlock )
	{
		float[] probs;
		probs = new float[4];
		probs[0] = 0.4f;
		probs[1] = 0.4f;
		probs[2] = 0.12f;
		probs[3] = 0.05f;
		
		soundManager.playSound(res.music["pot_break"], 0.7f, 1.0f, false);
		int thing = 0;
		// The weights sum to 0.97, so the four outcomes come up about 41%, 41%, 12% and 5% of the
		// time.
		float chosenProbabilityString = Choose(probs);
		switch ((int)chosenProbabilityString)
		{
			case 0:
			thing = Random.Range(0, 3);
			if (thing == 0)
			{
				parentBlock.INIT_coinCopper();
				parentBlock.openAction = parentBlock.openCoinCopper;
			}
			else if (thing == 1)
			{
				parentBlock.INIT_coinSilver();
				parentBlock.openAction = parentBlock.openCoinSilver;
			}
			else if (thing == 2)
			{
				//low % chance of finding a lot of gold
				if (Random.value < 0.10f)
				{
					parentBlock.INIT_coinGold();
					parentBlock.openAction = parentBlock.openCoinGold;
				}
				else
				{
					parentBlock.INIT_coinCopper();
					parentBlock.openAction = parentBlock.openCoinCopper;
				}
			}
			break;
			
			case 1:
			{
				parentBlock.INIT_aid();
				parentBlock.openAction = parentBlock.openAid;
			}
			break;

			case 2:
			thing = Random.Range(0, 2);
			if (thing == 0)
			{
				parentBlock.openAction = parentBlock.free;
			}
			else if (thing == 1)
			{
				// The monster count grows only while the level bonus is not yet achieved.
				if (!gameController.Instance.levelBonusAchieved)
				{
					gameController.Instance.monstersAmount++; //store numberOMonstersRandomized for the bonus
				}

				parentBlock.blockType = block.BLOCKTYPE.monster;
				parentBlock.openAction = parentBlock.OpenMonster;
				parentBlock.INIT_monster();
			}
			break;
			
			case 3:

			break;
		}

		Vector3 position = transform.position;
		//sprite destrozado
		selfSprite.SetSprite( res.spriteAtlas["gameCollection"], sprIdDestroyed );
		selfSprite.transform.position = new Vector3(selfSprite.transform.position.x, selfSprite.transform.position.y, 80);
		res.pools["efx_deadTotem"].Spawn(new Vector3(position.x, position.y, -60), Quaternion.identity);
		// Removes only this component, so the GameObject keeps its fragments sprite.
		Destroy( this );
	}

	/// <summary>
	/// Subtracts each weight from a point scaled by their sum. For example, with a point of 0.5,
	/// index 0 fails, leaving 0.1, which is below 0.4, so index 1 is returned.
	/// </summary>
	float Choose(float[] probs) 
	{
		
		float total = 0;
		
		foreach (float elem in probs) 
		{
			total += elem;
		}
		
		float randomPoint = Random.value * total;
		
		for (int i= 0; i < probs.Length; i++) 
		{
			if (randomPoint < probs[i]) 
			{
				return i;
			}
			else 
			{
				randomPoint -= probs[i];
			}
		}
		
		// Covers rounding when the point reaches the full sum.
		return probs.Length - 1;
	}
}
