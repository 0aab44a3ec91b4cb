// Stands in for the tk2d sprite collection (atlas): the art is a blank placeholder, so any sprite name gets a stable id.
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class tk2dSpriteCollectionData : Object
{
	readonly Dictionary<string, int> ids = new Dictionary<string, int>();
	public Material[] materials = { new Material() };

	// Ids are handed out in the order names are first asked for.
	public int GetSpriteIdByName(string name)
	{
		name = name ?? "";
		if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count;
		return id;
	}
}
