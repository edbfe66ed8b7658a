using System;

[Serializable]
public class CardInfo
{
    public GlobalDefines.eImageTargetType _cardType;
    public int _tableKey;
    public bool _use_in_inventory; // 소유권이라는 의미 true 면 소유한 것. 보유(팩)알 경우 fase일 것.
    public CardInfo(GlobalDefines.eImageTargetType _cardType, int _tableKey,bool _use_in_inventory)
    {
        this._cardType = _cardType;
        this._tableKey = _tableKey;
        this._use_in_inventory = _use_in_inventory;
    }
}
