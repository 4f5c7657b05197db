// Stand-in for 2D Toolkit (tk2d, global namespace): tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dTiledSprite,
// tk2dClippedSprite, tk2dSpriteDefinition. Sprites keep colour, scale, dimensions, clip rect and sprite name; they draw nothing.
using UnityEngine;

public abstract class tk2dBaseSprite : Behaviour
{
    // The current sprite's name; set by SetSprite, or in prefabs.txt as spriteName=...
    string spriteName = "";

    public Color color { get; set; } = Color.white;
    public Vector3 scale { get; set; } = Vector3.one;
    public tk2dSpriteDefinition CurrentSprite => new tk2dSpriteDefinition { name = spriteName };

    public void SetSprite(string newSpriteName) => spriteName = newSpriteName;
    public void SetSprite(tk2dSpriteCollectionData collection, string newSpriteName) => spriteName = newSpriteName;
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions { get; set; } = new Vector2(50f, 50f);
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    public Vector2 dimensions { get; set; } = new Vector2(50f, 50f);
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}

/// <summary>A sprite's definition: its name; no texture here, so its region is empty.</summary>
public class tk2dSpriteDefinition
{
    public string name;
    public int regionW, regionH;
}
