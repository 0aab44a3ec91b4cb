/*
 * Builds a grid of dungeon blocks and fills it with the content of the current level, and keeps
 * the last constructed generator as a shared instance. generateDungeon creates the block objects
 * once, chooses edge and corner sprites by grid position and randomises the border art, then
 * generateContent calls AddKey. AddKey places the level door and then the key or boss, and
 * continueAdding scatters items, altars, traps and monsters through AddPreGeneratedContent. Each
 * placement turns a free block into a content kind by handing an init and an open method to
 * chooseType. The regenerate methods reuse the existing blocks, resetting them before content is
 * laid out again, and a closing coroutine greys out unopened blocks on floor 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class dungeonGenerator {
	/// <summary>
	/// Registers this object as Instance, so a later construction replaces the earlier one. It also
	/// creates the empty per-floor lists for keys 0 and 1 in both dictionaries. showFloor, the
	/// regenerate methods and dungeonClearData index those keys directly and would throw
	/// KeyNotFoundException without them.
	/// </summary>
	public  dungeonGenerator(int num_x_blocks,int num_y_blocks){
		Instance = this;

		TempObjectsList.Add(0, new List<tempObject>());
		TempObjectsList.Add(1, new List<tempObject>());


		this.num_x_blocks = num_x_blocks;
		this.num_y_blocks = num_y_blocks;
		
		this.dungeonBlocksDict.Add(0,new List<block>());
		this.dungeonBlocksDict.Add(1,new List<block>());
	}
	
	public const int INFINITE_DUNGEON_LENGTH = 5;
	public const int INFINITE_DUNGEON_LENGTH_MP = 3;

    /// <summary>
    /// Distance between neighbouring block positions along x and y, added to the two offsets below.
    /// In generateDungeon, column 2, row 1 is placed at x = 78.2 + 2*121.5 = 321.2 and y = 210 +
    /// 1*123 = 333.
    /// </summary>
    public const float xHeigth  = 121.5f;
    public const float yHeigth  = 123f;
	public const float xOffset  = 78.2f;
	public const float yOffset	= 210f;
	
	public const int layerCLOSEDBLOCK = 55;

    /// <summary>
    /// Set by the constructor; the most recently constructed generator.
    /// </summary>
    public static dungeonGenerator Instance;
	//number of the rows
	public int num_x_blocks;
	//number of the strings
	public int num_y_blocks;
	/// <summary>
	/// Set when a stairsDown block is placed. The stairsUp case reads its grid position, so the
	/// down stairs must be placed first.
	/// </summary>
	public block stairsBlock;
	public block stairsBlockUp;
	/// <summary>
	/// Floor-level temporary objects for floors 0 and 1. showFloor toggles them, and
	/// regenerateDungeon and dungeonClearData delete them through deleteObject before emptying the
	/// lists.
	/// </summary>
	public Dictionary<int, List<tempObject>> TempObjectsList = new Dictionary<int, List<tempObject>>();
	
    /// <summary>
    /// The three masks are 3x3 grids with a zero centre. monsterMask and crossBitMaskShadow mark
    /// only the four orthogonal neighbours; crossBitMask marks all eight surrounding cells.
    /// </summary>
    public int[,] monsterMask = new int[,]
    {
        { 0,  1, 0},
        { 1,  0, 1},
        { 0,  1, 0},
    };
    public int[,] crossBitMask = new int[,]
    {
        { 1,  1, 1},
        { 1,  0, 1},
        { 1,  1, 1},
    };
    public int[,] crossBitMaskShadow = new int[,]
    {
        { 0,  1, 0},
        { 1,  0, 1},
        { 0,  1, 0},
    };

	/// <summary>
	/// Blocks of each floor in row-major order starting from the bottom row, at index row *
	/// num_x_blocks + column. AddPreGeneratedContent, AddKey and the stairsUp case all compute
	/// indices this way, so generateDungeon must keep adding blocks in that order.
	/// </summary>
	public Dictionary<int,List<block>> dungeonBlocksDict = new Dictionary<int, List<block>>();
	
	/// <summary>
	/// continueAdding adds stairs only when this is 2. Every generate and regenerate path here sets
	/// it to 1 before content is placed.
	/// </summary>
	public int dungeonFloors = 1;
	public int dungeonMinLevel= 1;
	
	/// <summary>
	/// Content kinds requested from AddPreGeneratedContent; its switch maps them onto
	/// block.BLOCKTYPE, which is a separate enum. For a value with no case in that switch, a free
	/// block is picked and left untouched. Attempts for such a value then end only through failed
	/// chance rolls or the 30-try limit.
	/// </summary>
	public enum BLOCKTYPE {
		dungeonItem,
		elite,
		magicShop,
		goldenBlock,
		idol_shield,
		idol_attack,
		idol_health,
		imp,
		randomTrap,
		trap,
		princess,
		chest,
		ally,
		beer,
		grave,
		bag,
		stairsDown,
		stairsUp,
		heart,
		sword,
		key,
		hpAltar,
		mnAltar,
		spAltar,
		monster,
		pot,
		portal,
		levelDoor,
		scrollSpell,
		blueChest,
		hole,
		skill_altar,
		tavern,
		redChest,
        dragon,
        greedyDoor,
        crystall_buff
	}
	
	/// <summary>
	/// Fixed at 5 columns by 6 rows. generateDungeon writes map_blocks[i,k] for every column and
	/// row, so num_x_blocks above 5 or num_y_blocks above 6 throws IndexOutOfRangeException.
	/// </summary>
	public block[,] map_blocks = new block[5,6];
	
	/// <summary>
	/// Per-floor counter that drops by one for each successful placement on that floor, indexed by
	/// the same floor number as dungeonBlocksDict.
	/// </summary>
	private int[] cellsLeft = new int[2];

    public System.Collections.Generic.List<int> chestLevelStage = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> atBonusStage = new System.Collections.Generic.List<int>();
    /// <summary>
    /// Re-entry guard for generateDungeon and regenerateDungeon_new. It is cleared only after
    /// generateContent returns; regenerateDungeon does not consult it.
    /// </summary>
    private bool isgenerating = false;
    /// <summary>
    /// Asks the parent block of each monster prefab on the current floor to run AddBlocks. The
    /// Count check is on the outer collection, so the entry for currentFLoor must exist whenever
    /// that collection is non-empty.
    /// </summary>
    public void CheckAllCrosses()
    {
        if (gameVals.Instance.mPrefabs.Count != 0)
        {
            foreach (monsterPrefab _cur in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
            {
                _cur.parentBlock.AddBlocks();
            }
        }
    }

    /// <summary>
    /// Same draw as generateMonsters(), but skips monsters whose traitsIDs contain the given trait.
    /// If every monster in the tier has the trait, both lists stay empty, Choose returns -1 and the
    /// indexer throws. Callers need at least one monster in the tier without it.
    /// </summary>
    public monster_struct generateMonsters_withoutTrait(string trait)
    {
        int _curmn = 0;
        _curmn = globalVals.dInfo.keys_amount - 1;
        _curmn = Mathf.Clamp(_curmn, 0, 2);
        // The tier used comes from these level bands: levels up to 10 give 0, 11 to 20 give 1, and
        // above 20 give 2. At level 15 the pool is monstersInLevels[1].
        if (gameController.Instance.currentDungeonLevel > 20)
        {
            _curmn = 2;
        }
        else if (gameController.Instance.currentDungeonLevel > 10)
        {
            _curmn = 1;
        }
        else
        {
            _curmn = 0;
        }
        List<float> _probs = new List<float>();
        List<monsterValues> _elements = new List<monsterValues>();
        foreach (string _curMnID in globalVals.dInfo.monstersInLevels[_curmn])
        {
            if (!res.monsters[_curMnID].traitsIDs.Contains(trait))
            {
                _elements.Add(res.monsters[_curMnID]);
                _probs.Add(res.monsters[_curMnID].chance);
            }
        }
        // Choose returns an index weighted by each monster's chance. _probs and _elements are
        // filled in step, so the index addresses the matching monster.
        int _id = Choose(_probs);
        monsterValues _m = _elements[_id];
        // The tier is returned with the monster so the receiver knows which pool it came from.
        return new monster_struct(_m, _curmn);
    }

    /// <summary>
    /// Weighted draw over every monster id in the level-band tier. A monster with chance 0 is left
    /// out of the normal walk in Choose, though the last entry can still come back through Choose's
    /// fallback.
    /// </summary>
    public monster_struct generateMonsters() {
        int _curmn = 0;
        _curmn = globalVals.dInfo.keys_amount - 1;
        _curmn = Mathf.Clamp(_curmn, 0, 2);
        if (gameController.Instance.currentDungeonLevel > 20)
        {
            _curmn = 2;
        }
        else if (gameController.Instance.currentDungeonLevel > 10)
        {
            _curmn = 1;
        }
        else
        {
            _curmn = 0;
        }
        List<float> _probs = new List<float>();
        List<monsterValues> _elements = new List<monsterValues>();
        foreach (string _curMnID in globalVals.dInfo.monstersInLevels[_curmn])
        {
            _elements.Add(res.monsters[_curMnID]);
            _probs.Add(res.monsters[_curMnID].chance);
        }
        int _id = Choose(_probs);
        monsterValues _m = _elements[_id];
        return new monster_struct(_m, _curmn);
    }

    /// <summary>
    /// Like generateMonsters(), but leaves out the single monster whose id equals exception. If the
    /// tier holds only that id, the lists are empty and indexing with Choose's -1 throws.
    /// </summary>
    public monster_struct generateMonsters(int curMonsterKilled, string exception)
    {
        int _curmn = 0;
        _curmn = Mathf.Clamp(globalVals.dInfo.keys_amount, 0, 2);

        if (gameController.Instance.currentDungeonLevel > 20)
        {
            _curmn = 2;
        }
        else if (gameController.Instance.currentDungeonLevel > 10)
        {
            _curmn = 1;
        }
        else
        {
            _curmn = 0;
        }
        List<float> _probs = new List<float>();
        List<monsterValues> _elements = new List<monsterValues>();
        foreach (string _curMnID in globalVals.dInfo.monstersInLevels[_curmn])
        {
            if (_curMnID != exception)
            {
                _elements.Add(res.monsters[_curMnID]);
                _probs.Add(res.monsters[_curMnID].chance);
            }
        }
        int _id = Choose(_probs);
        monsterValues _m = _elements[_id];
        return new monster_struct(_m, _curmn);
    }
	
	/// <summary>
	/// Coroutine that locks tapping, waits 0.2 seconds, then walks floor 0 only. It greys out every
	/// unopened block except the level door, including its "blockMisk" overlay.
	/// </summary>
	public IEnumerator makeAllBlocksDeactivated() {
		// Stays set across the wait and the dimming, so taps cannot reach blocks half-way through
		// the change. It is released at the end.
		globalVals.notAllowedToTap = true;
		yield return new WaitForSeconds(0.2f);
		block tempB = null;
		for (int j = 0; j < 1; j++) {
			foreach (block b in dungeonBlocksDict[j]) {
				// block.BLOCKTYPE here is the block's own enum, not this class's BLOCKTYPE.
				if(!b.opened && b.blockType != block.BLOCKTYPE.levelDoor)
				{
					b.undiscovered = true;
					b.selfSprite.color = new Color(0.4f,0.4f,0.4f,1);
					if(b.TempObjectsDict.ContainsKey("blockMisk"))
					{
						b.TempObjectsDict["blockMisk"].selfSprite.color = new Color(0.4f,0.4f,0.4f,1);
					}
				}
				else
				{
					// Only the last opened or level-door block in list order is kept; earlier
					// matches are overwritten.
					tempB = b;
				}
			}
		}
		if(tempB != null)
		{
			// Clicking that one block runs its normal click handling once the rest are greyed. If
			// every block is unopened and none is a level door, nothing is clicked.
			tempB.click();
		}
		globalVals.notAllowedToTap = false;
	}
	/// <summary>
	/// Creates the block GameObjects for floor 0 under a new "dungeon" object, records them in
	/// map_blocks and dungeonBlocksDict, randomises the border sprites and lays out content. A
	/// second call while one is running returns at once.
	/// </summary>
	public void generateDungeon() {
		if (isgenerating)
			return;
		isgenerating = true;
		//declare block prefab
		GameObject blockPrefab = Resources.Load("prefabs/block") as GameObject;
		//create aggregative object
		GameObject dungeonBlocksAggregate = new GameObject();
		dungeonBlocksAggregate.name = "dungeon";
		// GameObject.Find returns null when no object named "game" exists, and reading .transform
		// on that throws NullReferenceException.
		dungeonBlocksAggregate.transform.parent = GameObject.Find("game").transform;
		
		Dictionary<int,block[]> tempArray = new Dictionary<int, block[]>();
		// Only floor 0 is allocated here, matching the loop bound of 1 below.
		tempArray.Add(0, new block[num_x_blocks * num_y_blocks]);
		//create total block pool in the level
		for (int j = 0; j < 1; j++) {
			for (int i = 0; i < num_x_blocks; i++) {
				// i is the column and k the row; k = 0 is the bottom row, since y grows with k.
				for (int k = 0; k < num_y_blocks; k++) {
					//create a block in the scene
					GameObject b = Object.Instantiate(blockPrefab, new Vector3(xOffset+i*xHeigth, yOffset+k*yHeigth,65+k*0.001f), Quaternion.identity) as GameObject;
					//instantiate a block class to hold all the data
					block b_class = new block(b,i,k);
					//set block arrays
					map_blocks[i,k] = b_class;
					// Row-major index from the bottom row; with 5 columns, column 2, row 1 lands
					// at 1*5 + 2 = 7. The object name below uses the same number.
					tempArray[j][k * num_x_blocks + i] = b_class;
					// All three depth values grow with the row index, each with its own step, so a
					// block in a higher row gets a larger z than one below it.
					b_class.depthZ_obj = 55+k*0.05f;
					b_class.depthZ_sprite = 55+k*1;
					b_class.depthZ_block= 65+k*0.001f;
					b_class.currentColumn = i;
					b_class.currentRow = k;
					
					
					b.name = "dBlock_" + (k * num_x_blocks + i) + "_" + j;
					
					//set hierarchy
					b.transform.parent = dungeonBlocksAggregate.transform;
					
					//initialize blocks
					if(i == 0 && k == num_y_blocks - 1)
					{
						// Position picks the sprite. The top row (k = num_y_blocks - 1) gets
						// cornerUP at both ends and borderTop between, and the bottom row gets
						// cornerDown and borderDown. The outer columns get border, and the
						// right-hand column passes the extra true argument. Every other cell is an
						// interior block.
						b_class.generateSprite(block.SPRITETYPE.cornerUP);
					}
					else if(i == num_x_blocks - 1 && k == num_y_blocks  - 1)
					{
						b_class.generateSprite(block.SPRITETYPE.cornerUP,true);
					}
					else if(i == 0 && k == 0)
					{
						b_class.generateSprite(block.SPRITETYPE.cornerDown);
					}
					else if(i == num_x_blocks - 1 && k == 0)
					{
						b_class.generateSprite(block.SPRITETYPE.cornerDown,true);
					}
					else if(i > 0 && i < num_x_blocks - 1 && k == num_y_blocks - 1)
					{
						b_class.generateSprite(block.SPRITETYPE.borderTop);
					}
					else if(i > 0 && i < num_x_blocks - 1 && k == 0)
					{
						b_class.generateSprite(block.SPRITETYPE.borderDown);
					}
					else if(i == 0 && (k > 0 && k < num_y_blocks - 1))
					{
						b_class.generateSprite(block.SPRITETYPE.border);
					}
					else if(i == num_x_blocks - 1 && (k > 0 && k < num_y_blocks - 1))
					{
						b_class.generateSprite(block.SPRITETYPE.border,true);
					}
					else 
					{
							// Random.Range with ints excludes the upper bound, so this draws 0 to
							// 99. The values 0 to 5 pass, giving interior cells the spec sprite
							// about 6% of the time.
							if(UnityEngine.Random.Range(0,100) <= 5)
							{
								b_class.generateSprite(block.SPRITETYPE.spec,false,block.SPRITETYPE.normal);
							}
							else
							{
								b_class.generateSprite(block.SPRITETYPE.normal,false,block.SPRITETYPE.normal);
							}
					}
					
					// Every block gets a misc object, border cells included.
					b_class.CreateExtraMisc(block.SPRITETYPE.miscObject);
					if(j == 1)
					{
						tempArray[j][k * num_x_blocks + i].selfObject.SetActiveRecursively(false);
					}
				}
			}
			//place all the blocks into the dictionary
			foreach(block b in tempArray[j])
			{
				// Copies the blocks in index order, so list position equals row * num_x_blocks +
				// column.
				dungeonBlocksDict[j].Add(b);
			}
		}

        // enable dungeon border
        int _cornersAmount = (int)res.dungeonSpecs[globalVals.dInfo.dungeonTYPE]["floorCorner"]["amount"];
        // A corner amount of 0 hides the whole border object. Otherwise each corner sprite gets a
        // random variant from 0 to amount - 1; with amount 3 that is floorCorner_0, floorCorner_1
        // or floorCorner_2.
        if (_cornersAmount == 0)
        {
            gameController.Instance.dungeonBorderObj.SetActiveRecursively(false);
        }
        else
        {
            int _prob = 0;
            foreach (tk2dSprite _current in gameController.Instance.dungeonBorderCorners)
            {
                _prob = UnityEngine.Random.Range(0, _cornersAmount);
                _current.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE], "floorCorner_" + _prob);
            }
            // The side sprites read their own variant count from the same spec.
            int _sidesAmount = (int)res.dungeonSpecs[globalVals.dInfo.dungeonTYPE]["floorSide"]["amount"];
            foreach (tk2dSprite _current in gameController.Instance.dungeonBorderSides)
            {
                _prob = UnityEngine.Random.Range(0, _sidesAmount);
                _current.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE], "floorSide_" + _prob);
            }
        }
		
		// Set to 1 before generateContent, so continueAdding skips the stairs.
		dungeonFloors = 1;
		
		generateContent();
		isgenerating = false;
	}	
	
	/// <summary>
	/// Rebuilds a level on the existing blocks. It clears pending tween actions and the list of
	/// opened undiscovered blocks, resets and re-skins every block on both floors, deletes
	/// floor-level temp objects, empties the idol and monster prefab lists, then rerolls the border
	/// and lays out content. It runs even while isgenerating is set.
	/// </summary>
	public void regenerateDungeon() {
		tween.use.boolActions.Clear();
		block.openedUndiscoveredBlocks.Clear();
		dungeonFloors = 1;
        
		for (int j = 0; j < 2; j++) {
			foreach(block b in dungeonBlocksDict[j])
			{
				b.resetBlock();
				b.generateSprite();
				b.CreateExtraMisc(block.SPRITETYPE.miscObject);
                b.crossed = 0;
            }
		}
		// Objects are deleted before the lists are cleared; clearing first would drop the
		// references and leave the objects in the scene.
		foreach (tempObject _current in TempObjectsList[0])
        {
            _current.deleteObject();
		}
        foreach (tempObject _current in TempObjectsList[1])
        {
            _current.deleteObject();
		}
		// idols and mPrefabs must have entries for floors 0 and 1, or these indexers throw.
		gameVals.Instance.idols[0].Clear();
		gameVals.Instance.idols[1].Clear();
		TempObjectsList[0].Clear();
		TempObjectsList[1].Clear();
		gameVals.Instance.mPrefabs[0].Clear();
        gameVals.Instance.mPrefabs[1].Clear();

        // generate corners and sides
        int _cornersAmount = (int)res.dungeonSpecs[globalVals.dInfo.dungeonTYPE]["floorCorner"]["amount"];
        if (_cornersAmount == 0)
        {
            gameController.Instance.dungeonBorderObj.SetActiveRecursively(false);
        }
        else
        {
            int _prob = 0;
            foreach (tk2dSprite _current in gameController.Instance.dungeonBorderCorners)
            {
                _prob = UnityEngine.Random.Range(0, _cornersAmount);
                _current.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE], "floorCorner_" + _prob);
            }
            int _sidesAmount = (int)res.dungeonSpecs[globalVals.dInfo.dungeonTYPE]["floorSide"]["amount"];
            foreach (tk2dSprite _current in gameController.Instance.dungeonBorderSides)
            {
                _prob = UnityEngine.Random.Range(0, _sidesAmount);
                _current.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE], "floorSide_" + _prob);
            }
        }
		generateContent();
	}

    /// <summary>
    /// Guarded rebuild of floor 0 only. Each block is reactivated first, since showFloor(0, false)
    /// may have turned it off, and then reset and re-skinned. Unlike regenerateDungeon, it leaves
    /// temp objects, idols, monster prefabs and openedUndiscoveredBlocks alone; dungeonClearData
    /// covers the deleting and clearing part.
    /// </summary>
    public void regenerateDungeon_new()
    {
        if (isgenerating)
            return;
        isgenerating = true;
        tween.use.boolActions.Clear();
        dungeonFloors = 1;
        foreach (block _block in dungeonBlocksDict[0])
        {
            _block.selfObject.SetActiveRecursively(true);
            _block.resetBlock();
            _block.generateSprite();
            _block.CreateExtraMisc(block.SPRITETYPE.miscObject);
        }
        
        // generate corners and sides
        int _cornersAmount = (int)res.dungeonSpecs[globalVals.dInfo.dungeonTYPE]["floorCorner"]["amount"];
        if (_cornersAmount == 0)
        {
            gameController.Instance.dungeonBorderObj.SetActiveRecursively(false);
        }
        else
        {
            int _prob = 0;
            foreach (tk2dSprite _current in gameController.Instance.dungeonBorderCorners)
            {
                _prob = UnityEngine.Random.Range(0, _cornersAmount);
                _current.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE], "floorCorner_" + _prob);
            }
            int _sidesAmount = (int)res.dungeonSpecs[globalVals.dInfo.dungeonTYPE]["floorSide"]["amount"];
            foreach (tk2dSprite _current in gameController.Instance.dungeonBorderSides)
            {
                _prob = UnityEngine.Random.Range(0, _sidesAmount);
                _current.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE], "floorSide_" + _prob);
            }
        }
        generateContent();
        isgenerating = false;
    }

    /// <summary>
    /// Resets every block on both floors and clears their crossed counters. It deletes floor-level
    /// temp objects and empties the idol and monster prefab lists, without re-skinning blocks or
    /// placing content.
    /// </summary>
    public void dungeonClearData()
    {
        for (int j = 0; j < 2; j++)
        {
            foreach (block b in dungeonBlocksDict[j])
            {
                b.resetBlock();
                b.crossed = 0;
            }
        }
        foreach (tempObject _current in TempObjectsList[0])
        {
            _current.deleteObject();
        }
        foreach (tempObject _current in TempObjectsList[1])
        {
            _current.deleteObject();
        }
        gameVals.Instance.idols[0].Clear();
        gameVals.Instance.idols[1].Clear();
        TempObjectsList[0].Clear();
        TempObjectsList[1].Clear();
        gameVals.Instance.mPrefabs[0].Clear();
        gameVals.Instance.mPrefabs[1].Clear();
    }

	
	/// <summary>
	/// Turns 6 distinct random blocks on each of floors 0 and 1 into tough blocks. Each floor list
	/// must hold at least num_x_blocks * num_y_blocks blocks, and that count must be at least 6.
	/// </summary>
	public void generateToughBlocks() {
		int amount = 6;
		List<block> freeBlocks = new List<block>();

		for(int j = 0; j < 2; j++)
		{
			for(int i = 0; i < num_x_blocks * num_y_blocks;i++)
			{
				freeBlocks.Add(dungeonBlocksDict[j][i]);
			}
			for (int i=0; i < amount; i++) {
				// The picked block is removed from the pool right after, so no block is chosen
				// twice on the same floor.
				int id = Random.Range(0,freeBlocks.Count);
				freeBlocks[id].init_toughBlock();
				freeBlocks.RemoveAt(id);
			}
			freeBlocks.Clear();
		}
		
	}
	
	/// <summary>
	/// Weighted random index. The method walks the list subtracting each weight until the remaining
	/// point falls below the current one. With weights [1, 3], the total is 4; a random value of
	/// 0.5 gives 2, which is not below 1, leaves 1, which is below 3, and returns index 1.
	/// </summary>
	public int Choose(List<float> probs) {
	
		float total = 0;
	
		foreach (float elem in probs) {
			total += elem;
		}
	
		// Random.value includes both 0 and 1, so randomPoint can equal total exactly.
		float randomPoint = Random.value * total;
	
		for (int i= 0; i < probs.Count; i++) {
			if (randomPoint < probs[i])
				return i;
			else
				randomPoint -= probs[i];
		}
		// Reached when randomPoint equals total or rounding leaves a remainder; the last index is
		// returned. For an empty list this is -1.
		return probs.Count - 1;
	}
	
	/// <summary>
	/// Sets every wall sprite to "normal_0" from the current dungeon type's atlas, then starts
	/// content placement.
	/// </summary>
	public void generateContent() {
		foreach ( tk2dSprite s in guiController.Instance.list_wallSprites ) {
			s.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE],"normal_0");
		}
		// AddKey places the door and the key, then calls continueAdding, so those two claim their
		// blocks before any other content.
		AddKey();
	}
	
	/// <summary>
	/// Places the remaining floor-0 content in a fixed order: optional stairs, trait-gated idols
	/// and traps, level-gated items and altars, per-block setup, then monsters. It finishes by
	/// starting the dimming coroutine.
	/// </summary>
	public void continueAdding() {
		// The stairs pair spans floors 0 and 1. The up stairs are moved onto the down stairs' grid
		// position in AddPreGeneratedContent.
		if (dungeonFloors == 2) {
			AddPreGeneratedContent(1,1,0,BLOCKTYPE.stairsDown);//stairs
			AddPreGeneratedContent(1,1,1,BLOCKTYPE.stairsUp);//stairs
		}

		// Each entry holds, in order, the lowest attempt count, the exclusive upper attempt count,
		// the chance, and the block type. Unboxing in the loop below requires exactly int, int,
		// float and BLOCKTYPE; anything else throws InvalidCastException.
		List<System.Collections.ArrayList> valueList= new List<System.Collections.ArrayList>();
		System.Collections.ArrayList val = new System.Collections.ArrayList();
		
		// A trait only applies from its unlock depth in dungeonTraitsLevels onward.
		if((bool)globalVals.dInfo.dungeonTraits["idol_heal"] && globalVals.dInfo.dungeonTraitsLevels[0] <= gameController.Instance.currentDungeonLevel) {
			// The first entry uses the ArrayList created above. Nothing has been added to it yet,
			// so Clear leaves it empty.
			val.Clear();
			val.Add(1); 				//amount1
			val.Add(3);					//amount2
			val.Add(0.4f);				//chance
			val.Add(BLOCKTYPE.idol_health);	//block type
			valueList.Add(val);
		}

		if((bool)globalVals.dInfo.dungeonTraits["idol_shield"] && globalVals.dInfo.dungeonTraitsLevels[2] <= gameController.Instance.currentDungeonLevel) {
			// Each later entry needs a new ArrayList, because valueList stores references; reusing
			// val would make every entry the same object holding the last values.
			val = new System.Collections.ArrayList();
			val.Add(1); 				//amount1
			val.Add(2);					//amount2
			val.Add(0.2f);				//chance
			val.Add(BLOCKTYPE.idol_shield);	//block type
			valueList.Add(val);
		}
		
		// The fireball trait places randomTrap blocks, with 0 to 2 attempts at a 10% chance.
		if((bool)globalVals.dInfo.dungeonTraits["idol_fireball"] && globalVals.dInfo.dungeonTraitsLevels[3] <= gameController.Instance.currentDungeonLevel) {
			val = new System.Collections.ArrayList();
			val.Add(0); 				//amount1
			val.Add(3);					//amount2
			val.Add(0.1f);				//chance
			val.Add(BLOCKTYPE.randomTrap);	//block type
			valueList.Add(val);
		}

        if ((bool)globalVals.dInfo.dungeonTraits["traps"] && globalVals.dInfo.dungeonTraitsLevels[4] <= gameController.Instance.currentDungeonLevel)
        {
            val = new System.Collections.ArrayList();
            val.Add(1); 				//amount1
            val.Add(3);					//amount2
            float _curLuck = 0;

            if ((bool)HeroClass.Instance && HeroClass.Instance.AllRates.ContainsKey("Luck"))
            {
                _curLuck = HeroClass.Instance.AllRates["Luck"]._curVal;
            }

            // Luck lowers the trap chance, held between 0.1 and 1. Luck 0.1 gives 0.3, and luck
            // 0.5 gives -0.1, which is raised to 0.1.
            val.Add(Mathf.Clamp(0.4f - _curLuck, 0.1f, 1f));			//chance
            val.Add(BLOCKTYPE.trap);	//block type
            valueList.Add(val);
        }
		
		
		// All content below is placed on floor 0.
		int floor = 0;
		
		
		// Holes appear only when the dungeon type defines hole sprites, with 1 to 3 attempts at a
		// 50% chance.
		if((int)res.dungeonSpecs[globalVals.dInfo.dungeonTYPE]["floorHole"]["amount"] != 0) {
			AddPreGeneratedContent(UnityEngine.Random.Range(1,4),0.5f,floor,BLOCKTYPE.hole);//hole
		}
		
		// Ally unlock depends on the dungeon id: dungeon 0 needs level above 10, and any other
		// needs level above 2. A 50% gate comes before the guaranteed attempt.
		if(globalVals.dInfo.id == 0) {
			if(gameController.Instance.currentDungeonLevel > 10 && UnityEngine.Random.value > 0.5f) {
				AddPreGeneratedContent(1,1,floor,BLOCKTYPE.ally);//ally
			}
		}
		else {
			if(gameController.Instance.currentDungeonLevel > 2 && UnityEngine.Random.value > 0.5f) {
				AddPreGeneratedContent(1,1,floor,BLOCKTYPE.ally);//ally
			}
		}

        if (gameController.Instance.currentDungeonLevel > 1)
        {
			AddPreGeneratedContent(UnityEngine.Random.Range(1,4),1,floor,BLOCKTYPE.scrollSpell);//scroll
        }
		
		
		
		foreach (System.Collections.ArrayList _value in valueList) {
			AddPreGeneratedContent(UnityEngine.Random.Range((int)_value[0],(int)_value[1]),(float)_value[2],floor,(BLOCKTYPE)(int)_value[3]);//idols
		}


        // The upper bound is exclusive. Without the looter perk, Range(1, 2) always gives 1 bag
        // attempt; with it, Range(1, 3) gives 1 or 2.
        int _bagsAmount = 2;
        if (HeroClass.Instance.activatedPerks.Find(_item => _item.stateType == STATETYPE.perk_looter) != null)
        {
            _bagsAmount = 3;
        }

        if (gameController.Instance.currentDungeonLevel > 1)
        {
            AddPreGeneratedContent(UnityEngine.Random.Range(1, _bagsAmount), 0.2f, floor, BLOCKTYPE.bag);//bags
        }

        // Every third level gets two blue chest attempts at 40% each.
        if ((gameController.Instance.currentDungeonLevel % 3) == 0)
        {
            AddPreGeneratedContent(2, 0.4f, floor, BLOCKTYPE.blueChest);//chest
        }

		// Crystals
        if (gameController.Instance.currentDungeonLevel > 3)
        {
            AddPreGeneratedContent(2, 0.5f, floor, BLOCKTYPE.crystall_buff);
        }

        

        // Golden Block
        AddPreGeneratedContent(UnityEngine.Random.Range(0, 3), 0.05f, floor, BLOCKTYPE.goldenBlock);
		
		//tavern
		if(gameController.Instance.currentDungeonLevel % 5 == 0) {
			// Level 10 meets both the tavern rule and the portal rule below, so it gets both.
			AddPreGeneratedContent(1,1,floor,BLOCKTYPE.tavern);//tavern
		}
		//portal
		if(gameController.Instance.currentDungeonLevel % 10 == 0) {
			AddPreGeneratedContent(1,1,floor,BLOCKTYPE.portal);//portal
		}
		
		// Health and mana altars each get one attempt at a 5% chance.
		AddPreGeneratedContent(1,0.05f,floor,BLOCKTYPE.hpAltar);
		AddPreGeneratedContent(1,0.05f,floor,BLOCKTYPE.mnAltar);
		// A grave is placed only on the level that matches the saved stash level.
		if(globalVals.heroStashVals != null && globalVals.heroStashVals.stashLevel == gameController.Instance.currentDungeonLevel)
		{
			AddPreGeneratedContent(1,1,floor,BLOCKTYPE.grave);//grave
		}
        int _maxSkills = HeroClass.Instance.tempHeroValues.maxSkills;
		if(gameVals.Instance.skillsLearned < _maxSkills)
		{
			// TempleDuratation must be non-zero, or the modulo throws DivideByZeroException. With
			// a value of 4, skill altars appear on levels 4, 8, 12 and so on, while skills remain
			// to learn.
			if(gameController.Instance.currentDungeonLevel % HeroClass.Instance.tempHeroValues.TempleDuratation == 0)
			{
				AddPreGeneratedContent(1,1,floor,BLOCKTYPE.skill_altar);
			}
		}
		// Two to four pot attempts at a 40% chance each.
		AddPreGeneratedContent(UnityEngine.Random.Range(2,5),0.4f,floor,BLOCKTYPE.pot);//pot
		
		// chooseBlock runs on every floor-0 block after the items above and before the elite,
		// dragon, monsters and greedy door are placed.
		foreach (block b in dungeonBlocksDict[floor]){
			b.chooseBlock();
		}
		
		int _monstersAmount = 3;
		float _eliteChance = 0.05f;
        // Level bands set the elite chance and the monster count, with the upper bound exclusive.
        // Level 20 and above gets 5 or 6 monsters at a 0.4 elite chance, 10 to 19 gets 4 or 5 at
        // 0.3, and below 10 gets 3 or 4 at 0.15.
        if (gameController.Instance.currentDungeonLevel >= 20)
        {
			_eliteChance = 0.4f;
			_monstersAmount = UnityEngine.Random.Range(5,7);
		}
		else if(gameController.Instance.currentDungeonLevel >= 10)
		{
			_eliteChance = 0.3f;
			_monstersAmount = UnityEngine.Random.Range(4,6);
		}
		else
		{
			_eliteChance = 0.15f;
			_monstersAmount = UnityEngine.Random.Range(3,5);
		}
		// An elite replaces one regular monster, but only from level 5 and never on a boss level.
		if(UnityEngine.Random.value <= _eliteChance && !checkIfBossLevel(gameController.Instance.currentDungeonLevel) && gameController.Instance.currentDungeonLevel >= 5)
		{
			_monstersAmount--;
			AddPreGeneratedContent(1,1,floor,BLOCKTYPE.elite);//monster
		}
		
        // The count drops by one whenever these conditions hold, whether or not the 15% dragon
        // placement below succeeds.
        if(!Pet.Instance.isPetAvailable && globalVals.dInfo.id != 0 && gameController.Instance.currentDungeonLevel > 0)
        {
			_monstersAmount--;
			AddPreGeneratedContent(1,0.15f,floor,BLOCKTYPE.dragon);
        }
		
		
		// Each monster attempt succeeds only on a free block with no exit and no monster next to
		// it, or it gives way after 30 tries.
		AddPreGeneratedContent(_monstersAmount,1,floor,BLOCKTYPE.monster);//monster
        // A greedy door is offered while fewer than three have been opened and the level is above
        // 1.
        if (GreedyDoorHandler.amountOpened < 3 && gameController.Instance.currentDungeonLevel > 1)
        {
            AddPreGeneratedContent(1, 0.15f, floor, BLOCKTYPE.greedyDoor);
        }
        
        // Runs the dimming pass only after every placement on floor 0 is finished.
        gameController.Instance.StartCoroutine(gameController.Instance.dGenerator.makeAllBlocksDeactivated());
	}
	
	
	/// <summary>
	/// Makes up to amount placements of bType on the given floor. Each loop iteration first rolls
	/// chance; a failed roll uses up one unit. A passed roll picks a random block, and if the block
	/// is free the switch converts it. Most cases use up a unit only on success, so a full or
	/// blocked board relies on the 30-iteration limit to end.
	/// </summary>
	public void AddPreGeneratedContent(int amount,float chance, int floor, BLOCKTYPE bType) {
		// Seeded from Unity's random state, so cell picks follow the same stream as the other
		// Unity random draws.
		System.Random rand = new System.Random(UnityEngine.Random.Range(-999999,999999));
		int loopSafe = 30;
		while (amount > 0) {
			// After 30 iterations without finishing, one unit is dropped and the counter restarts.
			// With amount 2, chance 1 and no free block, the loop ends after 61 iterations.
			if(loopSafe <= 0)
			{
				amount--;
				loopSafe = 30;
			}
			// Random.value never exceeds 1, so a chance of 1 never fails this roll, and a chance
			// of 0 fails unless the value is exactly 0.
			if(chance < UnityEngine.Random.value) {
				amount--;
			}
			else {
				// The limit branch above may have just brought amount to 0; this stops a placement
				// from happening with nothing left.
				if(amount <= 0) {
					break;
				}
				//choose random block from the pot
				int cellX = rand.Next(0, num_x_blocks);
				int cellY = rand.Next(0, num_y_blocks);
				//check if block number not called for super cases
				//formula to enumerate sequent row of blocks - required for first and last blocks in rows
				int cell = Mathf.Clamp(cellY * num_x_blocks + cellX + UnityEngine.Random.Range(-2,3),0,29);//UR
				
				// The jitter of -2 to +2 can cross into a neighbouring row. With 5 columns, column
				// 4 of row 1 is 9, and +2 gives 11, column 1 of row 2. Results are held to 0..29,
				// so the list for this floor must hold at least 30 blocks.
				block tempBlock = dungeonBlocksDict[floor][cell];
				// Occupied blocks are skipped without using up a unit, so the loop tries again.
				if(tempBlock.checkIfFree()) {
					switch(bType) {
					case BLOCKTYPE.crystall_buff:
                            tempBlock.chooseType(tempBlock.INIT_crystal, tempBlock.openCrystal_Dirty);
                            tempBlock.blockType = block.BLOCKTYPE.treasure;
                            tempBlock.selfSprite.gameObject.name = "crystall";
                            cellsLeft[floor] -= 1;
                            amount--;
							break;
                        case BLOCKTYPE.greedyDoor:
                            tempBlock.chooseType(tempBlock.INIT_greedyDoor, tempBlock.free);
                            tempBlock.blockType = block.BLOCKTYPE.misc;
                            tempBlock.selfSprite.gameObject.name = "dungeon_greedyDoor";
                            cellsLeft[floor] -= 1;
                            amount--;
                            break;
					case BLOCKTYPE.redChest:
							tempBlock.chooseType(tempBlock.INIT_redChest,tempBlock.free);
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.selfSprite.gameObject.name = "dungeon_redChest";
							cellsLeft[floor] -= 1;
							amount--;
							break;
					case BLOCKTYPE.tavern:
							tempBlock.chooseType(tempBlock.INIT_tavern,tempBlock.openTavern);
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.selfSprite.gameObject.name = "dungeon_tavern";
							cellsLeft[floor] -= 1;
							amount--;
							break;
					case BLOCKTYPE.skill_altar:
							tempBlock.chooseType(tempBlock.INIT_altarSkills,tempBlock.openaltarSkills);
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.selfSprite.gameObject.name = "dungeon_skillAltar";
							cellsLeft[floor] -= 1;
							amount--;
							break;
					case BLOCKTYPE.ally:
						// An ally is placed only when checkNearestBlocksForExit(0) is true for the
						// block.
						if(tempBlock.checkNearestBlocksForExit(0)) {
							tempBlock.chooseType(tempBlock.INIT_ally,tempBlock.openAlly);
							tempBlock.blockType = block.BLOCKTYPE.ally;
							tempBlock.selfSprite.gameObject.name = "dungeon_item";
							cellsLeft[floor] -= 1;
							amount--;
						}
						break;
					case BLOCKTYPE.dungeonItem:
							tempBlock.chooseType(tempBlock.INIT_dungeonItem,tempBlock.openDungeonItem);
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.selfSprite.gameObject.name = "dungeon_item";
							cellsLeft[floor] -= 1;
							amount--;
						break;
                    case BLOCKTYPE.dragon:
                        // Dragons, elites and monsters all need a block with no exit and no
                        // monster next to it; otherwise the unit is kept for another try.
                        if (!tempBlock.checkNearestBlocksForExit(0) && !tempBlock.checkNearestBlocksForMonster(floor))
                        {
                            tempBlock.chooseType(tempBlock.INIT_dragon, tempBlock.openDragon);
                            tempBlock.blockType = block.BLOCKTYPE.monster;
                            tempBlock.selfSprite.gameObject.name = "monsterPrefabCell";
                            gameController.Instance.monstersAmount += 1;
                            cellsLeft[floor] -= 1;
                            amount--;
                        }
                        break;
					case BLOCKTYPE.elite:
						if(!tempBlock.checkNearestBlocksForExit(0) && !tempBlock.checkNearestBlocksForMonster(floor)) {
							tempBlock.chooseType(tempBlock.INIT_elite,tempBlock.openElite);
							tempBlock.blockType = block.BLOCKTYPE.monster;
							tempBlock.selfSprite.gameObject.name = "monsterPrefabCell";
							gameController.Instance.monstersAmount += 1;
							cellsLeft[floor] -= 1;
							amount --;
						}
						break;
					case BLOCKTYPE.magicShop:
							tempBlock.chooseType(tempBlock.INIT_magicShop,tempBlock.openMagicShop);
							tempBlock.selfSprite.gameObject.name += "magicShop";
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.goldenBlock:
						// Buff blocks are not turned gold, but the attempt is used up either way.
						if(tempBlock.blockType != block.BLOCKTYPE.buffBlock)
						{
							tempBlock.GenerateGoldBlock();
							tempBlock.selfSprite.gameObject.name += "goldenBlock";
							cellsLeft[floor] -= 1;
						}
						amount--;
						break;
					case BLOCKTYPE.hole:
						// A hole is placed only where checkCorners is false; otherwise the unit is
						// retried.
						if(!tempBlock.checkCorners())
						{
							tempBlock.blockType = block.BLOCKTYPE.hole;
							tempBlock.chooseType(tempBlock.INIT_hole,tempBlock.free);
							tempBlock.selfSprite.gameObject.name += "hole";
							cellsLeft[floor] -= 1;
							amount--;
						}
						break;
					case BLOCKTYPE.scrollSpell:
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.chooseType(tempBlock.INIT_scroll,tempBlock.openScroll);
							tempBlock.selfSprite.gameObject.name = "scroll";
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.blueChest:
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.chooseType(tempBlock.INIT_blueChest,tempBlock.free);
							tempBlock.selfSprite.gameObject.name = "blueChest";
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.sword:
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.chooseType(tempBlock.INIT_sword,tempBlock.openSword);
							tempBlock.selfSprite.gameObject.name = "swordCell";
							cellsLeft[floor] -= 1;
							amount --;
						break;
					case BLOCKTYPE.monster:
						if(!tempBlock.checkNearestBlocksForExit(0) && !tempBlock.checkNearestBlocksForMonster(floor))
                        {
                            // For a monster with the "ambush" trait, INIT_monster runs at once
                            // with the chosen struct, and chooseType gets free as its init step.
                            // In the other branch, INIT_monster is passed to chooseType and the
                            // struct chosen here is not handed to the block.
                            monster_struct _cur = generateMonsters();
                            if (_cur.m.traitsIDs.Contains("ambush"))
                            {
                                tempBlock.INIT_monster(_cur);
                                tempBlock.chooseType(tempBlock.free, tempBlock.OpenMonster);
                                tempBlock.blockType = block.BLOCKTYPE.monster;
                                tempBlock.selfSprite.gameObject.name = "monsterPrefabCell";
                                gameController.Instance.monstersAmount += 1;
                            }
                            else
                            {
                                tempBlock.chooseType(tempBlock.INIT_monster, tempBlock.OpenMonster);
                                tempBlock.blockType = block.BLOCKTYPE.monster;
                                tempBlock.selfSprite.gameObject.name = "monsterPrefabCell";
                                gameController.Instance.monstersAmount += 1;
                            }
							cellsLeft[floor] -= 1;
							amount --;
						}
						break;
					case BLOCKTYPE.randomTrap:
						tempBlock.blockType = block.BLOCKTYPE.idol;
							tempBlock.chooseType(tempBlock.INIT_randomTrap,tempBlock.openRandomTrap);
						cellsLeft[floor] -= 1;
						amount--;
						break;
						case BLOCKTYPE.trap:
							tempBlock.blockType = block.BLOCKTYPE.trap;
							tempBlock.chooseType(tempBlock.INIT_trap,tempBlock.openTrap);
							cellsLeft[floor] -= 1;
							amount--;
							break;
					case BLOCKTYPE.grave:
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.chooseType(tempBlock.INIT_grave,tempBlock.openGrave);
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.chest:
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.chooseType(tempBlock.INIT_chest,tempBlock.openChest);
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.stairsDown:
						// The down stairs need a block with no elite and no monster next to it. A
						// refused block still uses up the attempt, and stairsBlock is left as it
						// was.
						if(!tempBlock.checkNearestBlocksForElite(floor) && !tempBlock.checkNearestBlocksForMonster(floor)) {
							tempBlock.blockType = block.BLOCKTYPE.stairs;
							tempBlock.chooseType(tempBlock.INIT_stairsDown,tempBlock.openStairsDown);
							stairsBlock = tempBlock;
							cellsLeft[floor] -= 1;
						}
						amount--;
						break;
					case BLOCKTYPE.stairsUp:
						//formula to count proper number of block for upstairs
						if(!tempBlock.checkNearestBlocksForElite(floor) && !tempBlock.checkNearestBlocksForMonster(floor)) {
							tempBlock.blockType = block.BLOCKTYPE.stairs;
							// The up stairs are moved to the down stairs' column and row on this
							// floor, so the two line up across floors. The neighbour check and the
							// stairs type above apply to the randomly picked block, not to this
							// one. stairsBlock must already be set.
							tempBlock = dungeonBlocksDict[floor][stairsBlock.current_piece_xpos + stairsBlock.current_piece_ypos * num_x_blocks];
							tempBlock.chooseType(tempBlock.INIT_stairsUp,tempBlock.openStairsUp);
							stairsBlockUp = tempBlock;						
							cellsLeft[floor] -= 1;
							amount--;
						}
						break;
					case BLOCKTYPE.idol_shield :
							tempBlock.blockType = block.BLOCKTYPE.idol;
							tempBlock.chooseType(tempBlock.INIT_idolShield,tempBlock.open_idolShield);
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.idol_attack:
							tempBlock.blockType = block.BLOCKTYPE.idol;
							tempBlock.chooseType(tempBlock.INIT_attackIdol,tempBlock.openAttackIdol);
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.idol_health:
							tempBlock.blockType = block.BLOCKTYPE.idol;
							tempBlock.chooseType(tempBlock.INIT_idolHeal,tempBlock.open_idolHeal);
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.hpAltar:
							tempBlock.blockType = block.BLOCKTYPE.idol;
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.chooseType(tempBlock.INIT_altarHP,tempBlock.openaltarHP);
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.spAltar:
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.chooseType(tempBlock.INIT_altarMN,tempBlock.openaltarMN);
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.mnAltar:
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.chooseType(tempBlock.INIT_altarMN,tempBlock.openaltarMN);
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.pot:
							tempBlock.chooseType(tempBlock.INIT_pot,tempBlock.openPot);
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.portal:
							tempBlock.chooseType(tempBlock.INIT_portal,tempBlock.openPortal);
							cellsLeft[floor] -= 1;
							amount--;
							break;
					case BLOCKTYPE.bag:
							tempBlock.blockType = block.BLOCKTYPE.treasure;
							tempBlock.chooseType(tempBlock.INIT_bag,tempBlock.openBag);
							cellsLeft[floor] -= 1;
							amount--;
						break;
					case BLOCKTYPE.levelDoor:
						tempBlock.blockType = block.BLOCKTYPE.levelDoor;
						tempBlock.chooseType(tempBlock.INIT_LevelDoor,tempBlock.OpenLevelDoor);
						cellsLeft[floor] -= 1;
						amount--;
                    break;
					}
				}
			}
			// Counts every iteration, whether or not anything was placed.
			loopSafe--;
		}
	}
	
	//check if level is boss level
	private bool checkIfBossLevel(int level) {
		bool result = false;
		// The boss level is floors * (keys + 1). With 5 floors and 2 keys, that is level 15. It
		// counts only while keys_amount is below keys_amountMax.
		int _chanceToOpen = globalVals.dInfo.dungeonFloors + globalVals.dInfo.keys_amount * globalVals.dInfo.dungeonFloors;
		if(_chanceToOpen == level && globalVals.dInfo.keys_amount != globalVals.dInfo.keys_amountMax)
		{
			result = true;
		}
		return result;
	}

    /// <summary>
    /// Places the level door on a random free block of floor 0. It then places the key on a free
    /// block that checkNearestBlocksForExit(0) does not flag, so the key is never beside the door;
    /// on the boss level a boss takes the key's place. Both the key and the boss count as monsters.
    /// </summary>
    public void AddKey()
    {
        block key = null;
        // Unseeded, so these picks come from a different stream than the Unity random draws.
        System.Random rand = new System.Random();
        //choose a key cell
        int randIndex = rand.Next(0, num_x_blocks * num_y_blocks);
        // Retries until a free block turns up; with no free block on floor 0 the loop never ends.
        do
        {
            randIndex = rand.Next(0, num_x_blocks * num_y_blocks);
            key = dungeonBlocksDict[0][randIndex];
            if (!key.checkIfFree())
            {
                key = null;
            }
        } while (key == null);

        //init level door
        key.chooseType(key.INIT_LevelDoor, key.OpenLevelDoor);
        key.selfSprite.gameObject.name = "dungeonDoor";
        key.blockType = block.BLOCKTYPE.levelDoor;
        cellsLeft[0]--;

        // Retries both on occupied blocks and on blocks next to the door.
        do
        {
            randIndex = rand.Next(0, num_x_blocks * num_y_blocks);
            key = dungeonBlocksDict[0][randIndex];
            if (!key.checkIfFree())
            {
                key = null;
            }
            else if (key.checkNearestBlocksForExit(0))
            {
                key = null;
            }
        } while (key == null);

        //init key
        if (checkIfBossLevel(gameController.Instance.currentDungeonLevel))
        {
            // The boss keeps the "key" object name and the monster type, the same as the normal
            // key.
            key.chooseType(key.INIT_boss, key.openBoss);
            key.selfSprite.gameObject.name = "key";
            key.blockType = block.BLOCKTYPE.monster;
            cellsLeft[0]--;
            gameController.Instance.monstersAmount += 1;
        }
        else
        {
            key.chooseType(key.INIT_key, key.openKey);
            key.selfSprite.gameObject.name = "key";
            key.blockType = block.BLOCKTYPE.monster;
            cellsLeft[0]--;
            gameController.Instance.monstersAmount += 1;
        }
        // Everything else is placed after the door and key.
        continueAdding();
    }
	//floor => 0/1 , show => 0 - false, show => 1 - true
	public void showFloor(int floor, bool show) {
		// Floor values outside 0..1 are clamped, so 5 acts on floor 1. Each block's own object,
		// its blockObject when present, and every per-block temp object are switched, followed by
		// the floor-level temp objects.
		floor = Mathf.Clamp(floor, 0, 1);
		if(show) {
			for(int i = 0; i < dungeonBlocksDict[floor].Count; i++) {
				dungeonBlocksDict[floor][i].selfObject.SetActiveRecursively(true);
				if(dungeonBlocksDict[floor][i].blockObject) {
					dungeonBlocksDict[floor][i].blockObject.SetActiveRecursively(true);
				}
				// block.tempObject is the block's own type, separate from this class's tempObject
				// below.
				foreach(block.tempObject _c in dungeonBlocksDict[floor][i].TempObjectsDict.Values) {
					_c.o.SetActiveRecursively(true);
				}
			}
			foreach (tempObject _cur in TempObjectsList[floor])
			{
				_cur.o.SetActiveRecursively(true);	
			}
		}
		else {
			for(int i = 0; i < dungeonBlocksDict[floor].Count; i++) {
				dungeonBlocksDict[floor][i].selfObject.SetActiveRecursively(false);
				if(dungeonBlocksDict[floor][i].blockObject) {
					dungeonBlocksDict[floor][i].blockObject.SetActiveRecursively(false);
				}
				foreach(block.tempObject _c in dungeonBlocksDict[floor][i].TempObjectsDict.Values) {
					_c.o.SetActiveRecursively(false);
				}
			}
			foreach (tempObject _cur in TempObjectsList[floor])
			{
				_cur.o.SetActiveRecursively(false);	
			}
		}
	}
    /// <summary>
    /// Handle for one floor-level temporary object and the pool it came from. It is a struct, so
    /// copies share the same GameObject reference.
    /// </summary>
    public struct tempObject
    {
        public GameObject o;
        public string poolID;
        public int poolNum;
        // Floor objects: pooled ones go back to their pool on floor cleanup, others are destroyed.
        public static class KILLTYPE { public const int floor = 1; }
        public tempObject(GameObject o, string poolID, int poolNum)
        {
            this.o = o;
            this.poolID = poolID;
            this.poolNum = poolNum;
        }
        /// <summary>
        /// Without a pool ID the object is destroyed. Otherwise it is returned to res.pools[poolID]
        /// when poolNum is 1 or 2; any other poolNum leaves it only detached.
        /// </summary>
        public void deleteObject()
        {
            // Detaching first keeps a pooled object from being destroyed along with its former
            // parent, since Unity destroys children with their parent.
            o.transform.parent = null;
            if (poolID == string.Empty)
            {
                GameObject.Destroy(o);
            }
            else
            {
                switch (poolNum)
                {
                    case 1:
                        res.pools[poolID].Unspawn(o);
                        break;
                    case 2:
                        res.pools[poolID].Unspawn(o);
                        break;
                }
            }
        }
    }
} // dungeonGenerator
