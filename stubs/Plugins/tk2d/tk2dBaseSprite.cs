// Stands in for tk2d's sprite classes: state only (sprite id, collection, colour, scale, flips, sizes), nothing is drawn.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
	static tk2dSpriteCollectionData sharedCollection;
	[SerializeField] tk2dSpriteCollectionData collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	// A sprite placed without a collection uses one shared collection.
	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (collection != null) return collection;
			if (sharedCollection == null) sharedCollection = new tk2dSpriteCollectionData { name = "shared" };
			return sharedCollection;
		}
		set { collection = value; }
	}

	public bool FlipX { get { return scale.x < 0; } set { scale.x = value ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x); } }

	public int GetSpriteIdByName(string name) => Collection.GetSpriteIdByName(name);
	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public void SetSprite(string spriteName) { spriteId = GetSpriteIdByName(spriteName); }
	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId) { Collection = newCollection; spriteId = newSpriteId; }
	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName) { Collection = newCollection; SetSprite(spriteName); }

	// Local bounds: the BoxCollider's box, else a unit box times the scale.
	public Bounds GetBounds()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null) return new Bounds(box.center, box.size);
		return new Bounds(Vector3.zero, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
	}

	/// <summary>
	/// Build does nothing here, so ForceBuild does nothing either, while in tk2d these rebuild the
	/// sprite's mesh from its current settings.
	/// </summary>
	public virtual void Build() { }
	public void ForceBuild() { Build(); }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dAnimatedSprite : tk2dSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = Vector2.one;
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions = Vector2.one;
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _clipBottomLeft = Vector2.zero;
	public Vector2 _clipTopRight = Vector2.one;

	public Rect ClipRect
	{
		get { return new Rect(_clipBottomLeft.x, _clipBottomLeft.y, _clipTopRight.x - _clipBottomLeft.x, _clipTopRight.y - _clipBottomLeft.y); }
		set { _clipBottomLeft = new Vector2(value.x, value.y); _clipTopRight = new Vector2(value.x + value.width, value.y + value.height); }
	}
}

public class tk2dSpriteFromTexture : MonoBehaviour { }
