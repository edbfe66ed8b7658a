/*
 * Popup showing an item effect over a target: an icon for the effect type beside its value, drawn
 * in a buff or debuff font. A single Init call picks the icon, sizes and centres icon and label as
 * a pair, replays the tweens and places the popup once over the target, with no per-frame
 * following.
 */
using UnityEngine;
using CYVATIX.TBL;
using PathologicalGames;

public class UIItem : MonoBehaviour {

    [SerializeField]
    private UIFont      _font_buff;
    [SerializeField]
    private UIFont      _font_debuff;
    [SerializeField]
    private string      _textureName_Hp;
    [SerializeField]
    private string      _textureName_Att;
    [SerializeField]
    private string      _textureName_Def;
    [SerializeField]
    private string      _textureName_Charge_RangeCharge;
    [SerializeField]
    private string      _textureName_Counter;
    [SerializeField]
    private string      _textureName_Evasion;
    [SerializeField]
    private string      _textureName_Double;
    [SerializeField]
    private UISprite    _icon;
    [SerializeField]
    private UILabel     _label;

     private Table_Enum.eItemEffectType _itemEffectType;
     private int _value;

     private Transform _target;

    private Camera _gameCamera;
    private Camera _hudCamera;

    // Case : Immediately
    public void Init(Transform target, Table_Enum.eItemEffectType itemEffectType, int value, Camera gameCamera, Camera hudCamera)
    {
        // A missing target or the _Steal effect hides the popup and returns before any field is
        // set.
        if (target == null || itemEffectType == Table_Enum.eItemEffectType._Steal)
        {
            gameObject.SetActive(false);
            return;
        }

        // _Double always shows 2, whatever value was passed.
        if (itemEffectType == Table_Enum.eItemEffectType._Double)
        {
            value = 2;
        }

        gameObject.SetActive(true);

        this._itemEffectType = itemEffectType;
        this._value = value;

        this._target = target;

        this._gameCamera = gameCamera;
        this._hudCamera = hudCamera;

        // The transform is reset because pooled instances are reparented and reused.
        transform.localScale = Vector3.one;
        transform.position = Vector3.zero;
        transform.localPosition = Vector3.zero;

        _icon.gameObject.SetActive(true);
        switch (itemEffectType)
        {
            case Table_Enum.eItemEffectType._Hp:
                _icon.spriteName = _textureName_Hp;
                break;
            case Table_Enum.eItemEffectType._Att:
                _icon.spriteName = _textureName_Att;
                break;
            case Table_Enum.eItemEffectType._Def:
                _icon.spriteName = _textureName_Def;
                break;
            case Table_Enum.eItemEffectType._Charge_RangeCharge:
                _icon.spriteName = _textureName_Charge_RangeCharge;
                break;
            case Table_Enum.eItemEffectType._Counter:
                _icon.spriteName = _textureName_Counter;
                break;
            case Table_Enum.eItemEffectType._Evasion:
                _icon.spriteName = _textureName_Evasion;
                break;
            case Table_Enum.eItemEffectType._Double:
                _icon.spriteName = _textureName_Double;
                break;
                
        }
        // Sizes the icon to its sprite, so the width used below depends on the sprite chosen. An
        // effect type without a case keeps the previous sprite name.
        _icon.MakePixelPerfect();
        
        // Zero and positive values use the buff font and negatives the debuff font. The label
        // shows the absolute value, so -5 appears as 5 in the debuff font.
        if (_value >= 0)
        {
            _label.bitmapFont = _font_buff;
        }
        else
        {
            _label.bitmapFont = _font_debuff;
        }
        _label.text = Mathf.Abs(_value).ToString();
        _label.AssumeNaturalSize();
        
        var tweeners = gameObject.GetComponentsInChildren<UITweener>();
        foreach (var t in tweeners)
        {
            t.ResetToBeginning();
            t.PlayForward();
        }
        
        // 총 가로 길이는 6이 겹쳐서일까?
        var width = _icon.width + _label.width - 6;
        _icon.transform.localPosition = new Vector3(-(width / 2f) + (_icon.width / 2), _icon.transform.localPosition.y, 0f);
        _label.transform.localPosition = new Vector3((width/2f) - (_label.width/2), _label.transform.localPosition.y, 0);

        // Placed like the damage numbers: the anchor, or the stun position from an
        // IgrasSpecialPosition child, is mapped through the game camera's viewport onto the HUD
        // camera, with z forced to 0.
        Vector3 point = _target.position;
        IgrasSpecialPosition found = _target.GetComponentInChildren<IgrasSpecialPosition>();
        if (found != null)
        {
            point = found.GetSpecialPos(Table_Enum.eIgrasSpecialPositionType._Stun);
        }
        Vector3 gamePos = _gameCamera.WorldToViewportPoint(point);
        
        transform.position = _hudCamera.ViewportToWorldPoint(gamePos);
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }
}
