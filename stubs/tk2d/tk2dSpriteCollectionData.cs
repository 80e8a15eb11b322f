// Stand-in for 2D Toolkit (tk2d): sprite collections and sprite definitions. There is no art: a collection is a list
// of named definitions; a name the game asks a sprite to show that no collection holds becomes a blank placeholder.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;

    // Size of the sprite in world units at scale 1 (a placeholder has no art, so a plain square).
    public Vector2 size = new Vector2(100f, 100f);

    public tk2dSpriteDefinition()
    {
    }

    public tk2dSpriteDefinition(string name)
    {
        this.name = name;
    }
}

// An asset shared by the sprites that use it (copies of a sprite keep the same collection).
public class tk2dSpriteCollectionData : ScriptableObject
{
    public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

    /// <summary>
    /// Index of the definition with that name, or -1 when the collection has none.
    /// </summary>
    public int GetSpriteIdByName(string name)
    {
        for (int i = 0; i < spriteDefinitions.Count; i++)
        {
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The definition at that index, or null when the index is outside the collection.
    /// </summary>
    internal tk2dSpriteDefinition GetDefinition(int id)
    {
        if (id < 0 || id >= spriteDefinitions.Count)
        {
            return null;
        }
        return spriteDefinitions[id];
    }

    /// <summary>
    /// Id of the named definition, adding a blank placeholder definition (missing art) when there is none.
    /// </summary>
    internal int GetOrAddPlaceholder(string name)
    {
        int id = GetSpriteIdByName(name);
        if (id == -1)
        {
            spriteDefinitions.Add(new tk2dSpriteDefinition(name));
            id = spriteDefinitions.Count - 1;
        }
        return id;
    }

    /// <summary>
    /// Frees the collection's textures. Nothing is loaded headless, so there is nothing to free.
    /// </summary>
    public void UnloadTextures()
    {
    }
}
