// Stand-in for 2D Toolkit sprites: tk2dBaseSprite and its kinds, sprite collections and definitions (the sprite keeps its name; nothing drawn).
using UnityEngine;

//============================================================================
// Collection data
//============================================================================
[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name = "";
}

// A sprite collection. Its art is a blank placeholder: the definitions list is what the asset
// carries (empty for a blank one).
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material material;
	public Material[] materials = new Material[0];

	// -1 when the collection has no sprite of that name.
	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
		return -1;
	}

	public bool IsValidSpriteId(int id)
	{
		return id >= 0 && id < spriteDefinitions.Length;
	}
}

//============================================================================
// Sprites
//============================================================================
public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;

	[SerializeField] protected int _spriteId = 0;
	[SerializeField] protected string _spriteName = "";
	[SerializeField] protected Color _color = Color.white;
	[SerializeField] protected Vector3 _scale = Vector3.one;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	// The collection's definition when it has one; otherwise a definition carrying the name the
	// sprite was given (the collection's art is a placeholder).
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			if (Collection != null && Collection.IsValidSpriteId(_spriteId) && Collection.spriteDefinitions[_spriteId].name == _spriteName)
				return Collection.spriteDefinitions[_spriteId];
			return new tk2dSpriteDefinition { name = _spriteName };
		}
	}

	public void SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
		_spriteName = Collection != null && Collection.IsValidSpriteId(newSpriteId) ? Collection.spriteDefinitions[newSpriteId].name : "";
	}

	public void SetSprite(string spriteName)
	{
		_spriteName = spriteName ?? "";
		int id = Collection != null ? Collection.GetSpriteIdByName(_spriteName) : -1;
		_spriteId = id >= 0 ? id : 0;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		Collection = newCollection;
		SetSprite(newSpriteId);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		Collection = newCollection;
		SetSprite(spriteName);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dAnimatedSprite : tk2dSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Rect _clipRect = new Rect(0f, 0f, 1f, 1f);

	public Rect ClipRect
	{
		get { return _clipRect; }
		set { _clipRect = value; }
	}
}

//============================================================================
// Text
//============================================================================
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = "";
	[SerializeField] Color _color = Color.white;

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}
}
