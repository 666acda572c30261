// Stand-in for NGUI's atlas assets (UIAtlas, UISpriteData), BetterList and
// NGUIMath: they hold the sprite list and texture; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x;
    public int y;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField] private Texture mTexture;
    [SerializeField] private List<UISpriteData> mSprites = new List<UISpriteData>();

    public Texture texture { get { return mTexture; } set { mTexture = value; } }

    public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }

    /// <summary>The sprite of that name, or null.</summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        return mSprites.Find(s => s.name == name);
    }
}

/// <summary>A growable array with its buffer and used size open to the caller.</summary>
public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;

    public void Add(T item)
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, System.Math.Max(8, size * 2));
        buffer[size++] = item;
    }

    public void Clear() { size = 0; }
}

public static class NGUIMath
{
    /// <summary>A rectangle in pixels of a width by height texture, as UVs (0..1, origin at the bottom).</summary>
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        Rect final = rect;
        if (width != 0f && height != 0f)
        {
            final.xMin = rect.xMin / width;
            final.xMax = rect.xMax / width;
            final.yMin = 1f - rect.yMax / height;
            final.yMax = 1f - rect.yMin / height;
        }
        return final;
    }
}
