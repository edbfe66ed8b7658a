// Stand-in for NGUI's controls: buttons, toggle, progress bar and text input. They keep their
// state; the console's press and type commands stand in for touching and typing.
using System.Globalization;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Disabled }

    protected State state = State.Normal;
    public Color defaultColor { get; set; } = Color.white;

    public virtual void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor
{
    string _normalSprite;

    /// <summary>The sprite the button's UISprite shows in the normal state.</summary>
    public string normalSprite
    {
        get { return _normalSprite; }
        set { _normalSprite = value; if (state == State.Normal) ShowNormal(); }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        if (state == State.Normal) ShowNormal();
    }

    void ShowNormal()
    {
        if (_normalSprite == null) return;
        UISprite sprite = GetComponent<UISprite>();
        if (sprite) sprite.spriteName = _normalSprite;
    }
}

public class UIToggle : UIWidgetContainer
{
    public bool value { get; set; }
    internal override string Look() { return value ? "toggle:on" : "toggle:off"; }
}

public class UIProgressBar : UIWidgetContainer
{
    float _value = 1f;
    public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
    internal override string Look() { return "bar:" + _value.ToString("0.00", CultureInfo.InvariantCulture); }
}

public class UIInput : MonoBehaviour
{
    public bool selectAllTextOnFocus = true;
    string _value = "";
    /// <summary>What the player typed.</summary>
    public string value { get { return _value; } set { _value = value ?? ""; } }
    internal override string Look() { return "input:" + _value; }
}
