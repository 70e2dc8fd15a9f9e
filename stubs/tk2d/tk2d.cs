// Stand-in for 2D Toolkit (tk2d): sprites, text meshes, buttons, progress bars and the scroll area, printed instead of drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionSize
{
    public static tk2dSpriteCollectionSize Default()
    {
        return new tk2dSpriteCollectionSize();
    }
}

public class tk2dSpriteCollectionData
{
    readonly List<string> names = new List<string>();

    /// <summary>
    /// Keeps only the names, their order giving the ids; the texture, regions and anchors that tk2d
    /// builds sprites from are ignored here.
    /// </summary>
    public static tk2dSpriteCollectionData CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, string[] names, Rect[] regions, Vector2[] anchors)
    {
        var data = new tk2dSpriteCollectionData();
        data.names.AddRange(names);
        return data;
    }

    public int GetSpriteIdByName(string name, int defaultValue)
    {
        int id = names.IndexOf(name);
        return id >= 0 ? id : defaultValue;
    }
}

public class tk2dSprite : MonoBehaviour
{
    internal string SpriteName;

    public tk2dSpriteCollectionData Collection { get; set; }

    public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

    public Vector3 scale { get; set; } = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// Returns true even for a name no collection holds, where tk2d's SetSprite returns false.
    /// </summary>
    public bool SetSprite(string name)
    {
        SpriteName = name;
        Player.Print("[sprite] " + gameObject.name + ": " + name);
        return true;
    }

    public bool SetSprite(tk2dSpriteCollectionData collection, string name)
    {
        Collection = collection;
        return SetSprite(name);
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    // Instead of the clip's frames, the sprite shows the clip's name.
    public void Play(string clip)
    {
        GetComponent<tk2dSprite>().SetSprite(clip);
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; }

    public void Commit()
    {
        Player.Print("[text] " + gameObject.name + ": " + text);
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;
    public event Action OnDown;
    public event Action OnUp;

    internal void Down()
    {
        OnDown?.Invoke();
    }

    internal void Up()
    {
        OnUp?.Invoke();
        OnClick?.Invoke();
    }
}

public class tk2dUIManager : MonoBehaviour
{
    public Camera UICamera { get; set; }

    public static tk2dUIManager Instance
    {
        get
        {
            var found = (tk2dUIManager)FindObjectOfType(typeof(tk2dUIManager));
            return found != null ? found : new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
        }
    }
}

public class tk2dUIProgressBar : MonoBehaviour
{
    float value;

    public float Value
    {
        get { return value; }
        set { this.value = Math.Clamp(value, 0f, 1f); }
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public Vector2 Absolutes;

    public float ContentLength { get; set; }
}
