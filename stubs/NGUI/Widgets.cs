// Stand-in for NGUI's widgets: UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel and UIFont.
// Nothing is drawn; each keeps what it would show, and the console's look prints it.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;

    UIRect frame;

    /// <summary>The nearest rect above this one. A widget standing for scene content we lack (a
    /// placeholder) stood in a frame of its own there, made when first asked for.</summary>
    public UIRect parent
    {
        get
        {
            if (frame) return frame;
            if (gameObject.placeholder)
            {
                GameObject go = UnityEngine.Engine.Placeholder(name + "_frame", transform.parent);
                transform.SetParent(go.transform, false);
                return frame = go.AddComponent<UIWidget>();
            }
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect r = t.GetComponent<UIRect>();
                if (r) return r;
            }
            return null;
        }
    }
}

public class UIWidget : UIRect
{
    public Color color { get; set; } = Color.white;
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
    public int depth { get; set; }
    public override float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }

    /// <summary>What a drawn (enabled) widget shows, with its tint when not white.</summary>
    internal string Shown(string s)
    {
        if (!enabled || string.IsNullOrEmpty(s)) return null;
        return color.r < 1f || color.g < 1f || color.b < 1f ? s + System.FormattableString.Invariant($" tint:{color.r:0.##},{color.g:0.##},{color.b:0.##}") : s;
    }
}

public class UILabel : UIWidget
{
    string _text = "";
    public string text { get { return _text; } set { _text = value ?? ""; } }
    public UIFont bitmapFont { get; set; }

    /// <summary>Sizes the label to its text, at 16 pixels a glyph (the fonts' art is not here).</summary>
    public void AssumeNaturalSize() { width = 16 * _text.Length; height = 16; }

    internal override string Look() { return Shown(_text.Replace('\n', ' ')); }
}

public abstract class UIBasicSprite : UIWidget { }

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }

    /// <summary>Sizes the sprite to its pixels in the atlas; the atlas art is not here, so the size stays.</summary>
    public void MakePixelPerfect() { }

    internal override string Look() { return Shown("sprite:" + (string.IsNullOrEmpty(spriteName) ? "none" : spriteName)); }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get; set; }
    public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

    internal override string Look() { return Shown("texture:" + (mainTexture ? mainTexture.name : "none")); }
}

public class UIPanel : UIRect
{
    public int depth { get; set; }
    public Vector2 clipOffset { get; set; }

    /// <summary>Rebuilds the panel's draw calls; nothing is drawn here.</summary>
    public void RebuildAllDrawCalls() { }
}

public class UIFont : MonoBehaviour { }
