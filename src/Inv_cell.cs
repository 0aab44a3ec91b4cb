/*
 * Defines InvLootStruct, a serializable value record of one loot entry's ID, sprite ID, name,
 * description and quantity. Also defines Inv_cell, a base component for inventory cells. Its
 * fields tie a cell to an item, loot or artifact, to chunk and cell indices, to icon and border
 * sprites and to a filled flag.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct InvLootStruct
{
    public string lootID;
    public string lootSpriteID;
    public string lootName;
    public string lootDescription;
    public int quantity;

    public InvLootStruct(string lootID, string lootSpriteID, string lootName, string lootDescription, int quantity)
    {
        this.lootID = lootID;
        this.lootSpriteID = lootSpriteID;
        this.lootName = lootName;
        this.lootDescription = lootDescription;
        this.quantity = quantity;
    }
}

public class Inv_cell : MonoBehaviour
{
    protected const float CLICKDEPTH = -4;
    protected const float NORMALDEPTH = -2;
    public Item item;
    public ItemLoot itemLoot;
    public Artifact artifactItem;
    public int id_chunk;
    public int id_cell;
    [SerializeField]
    protected tk2dSprite sprite_lootIcon;
    [SerializeField]
    protected tk2dSprite sprite_border;
    [SerializeField]
    protected tk2dSprite sprite_artifactBorder;
    public bool isFilled;
    protected Transform selfTransform;
}
