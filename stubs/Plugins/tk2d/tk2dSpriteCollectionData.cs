// Stands in for the tk2d sprite collection (atlas): the art is a blank placeholder, so any sprite name gets a stable id.
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class tk2dSpriteCollectionData : Object
{
	readonly Dictionary<string, int> ids = new Dictionary<string, int>();
	readonly List<string> names = new List<string>();
	public Material[] materials = { new Material() };

	// Ids are handed out in the order names are first asked for.
	public int GetSpriteIdByName(string name)
	{
		name = name ?? "";
		if (!ids.TryGetValue(name, out int id)) { id = names.Count; ids[name] = id; names.Add(name); }
		return id;
	}

	// Inverse of GetSpriteIdByName (null for an id never handed out).
	public string GetSpriteNameById(int id) => id >= 0 && id < names.Count ? names[id] : null;
}
