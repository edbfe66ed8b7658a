/*
 * Unity component holding an image target's card type and table key, converting to and from
 * CardInfo and comparing both fields for equality.
 */
using UnityEngine;

public class ImgTargetInfo : MonoBehaviour
{
	[SerializeField]
	private int _tableKey;
	[SerializeField]
	private GlobalDefines.eImageTargetType _cardType = GlobalDefines.eImageTargetType.Igras;

	public ImgTargetInfo(GlobalDefines.eImageTargetType cardtype, int tablekey)
	{
		_cardType = cardtype;
		_tableKey = tablekey;
	}

	public GlobalDefines.eImageTargetType CardType { get { return _cardType; } }
	public int TableKey { get { return _tableKey; } }

	/// <summary>
	/// Resets to type None and key 0.
	/// </summary>
	public void Init()
	{
		_cardType = GlobalDefines.eImageTargetType.None;
		_tableKey = 0;
	}

	public CardInfo ToCardInfo()
	{
		return new CardInfo (_cardType, _tableKey, false);
	}

	public void CopyFrom(CardInfo info)
	{
		_cardType = info._cardType;
		_tableKey = info._tableKey;
	}
	public void CopyFrom(ImgTargetInfo info)
	{
		_cardType = info._cardType;
		_tableKey = info._tableKey;
	}

	/// <summary>
	/// A null argument logs an error and returns false instead of throwing.
	/// </summary>
	public bool IsEqual(CardInfo info)
	{
		if (info == null)
		{
			Debug.LogError ("WHY THE NULL");
			return false;
		}

		return _cardType.Equals (info._cardType) && _tableKey.Equals (info._tableKey);
	}
	public bool IsEqual(ImgTargetInfo info)
	{
		if (info == null)
		{
			Debug.LogError ("WHY THE NULL");
			return false;
		}

		return _cardType.Equals (info._cardType) && _tableKey.Equals (info._tableKey);
	}
}
