/*
 * Displays a card slot that switches between a shown face, with the card's skill or item icon and
 * a delete button, and an unshown back face. SetCardInfo stores the card and refreshes the icon.
 * SetShown and SetUnshown toggle the icon, and when is_item is true they leave the background
 * sprite alone, and SetShown also leaves the delete button alone.
 */
using UnityEngine;
using System;
using CYVATIX.TBL;

public class UICardSlot : MonoBehaviour {

	[SerializeField]
	private UISprite sprite_bg;
	[SerializeField]
	private UIButton button_delete;

	private UITexture texture_igras;
	private CardInfo card_info;

	public Action eventClickDelete;

    public bool is_item = false;

	void Awake()
	{
	}
	void Start()
	{
	}

	public void SetShown()
	{
	    if (is_item == false)
	    {
            sprite_bg.spriteName = "Item_Slot";
	    }
	    SetTexture();
	    // This uses Unity's object test, so it is false both for null and for a destroyed
	    // texture.
	    if (texture_igras)
	    {
	        texture_igras.enabled = true;
	    }
        if (is_item == false)
	    {
		    SetEnableDeleteButton(true);
	    }
	}

	public void SetEnableDeleteButton(bool enable)
	{
		if (button_delete)
		{
			button_delete.gameObject.SetActive(enable);
		}
	}

	public void SetUnshown()
	{
		if (is_item == false)
		{
			sprite_bg.spriteName = "Item_Slot_Back";
		}
		if (texture_igras)
		{
			texture_igras.enabled = false;
		}
		// Unlike SetShown, this hides the delete button even when is_item is true.
		SetEnableDeleteButton(false);
	}
	
	public void Click_Delete()
	{
		eventClickDelete();
	}

	public void SetCardInfo(CardInfo card_info)
	{
		this.card_info = card_info;
		SetTexture();
	}

	private void SetTexture()
	{
		// Created once as a 51 by 68 child raised 3 units, and every later call reuses it.
		if (texture_igras == null)
		{
			texture_igras = NGUITools.AddChild<UITexture>(gameObject);
			texture_igras.height = 68;
			texture_igras.width = 51;
			texture_igras.transform.localPosition = Vector3.up * 3.0f;
		}
		if (card_info != null)
		{
			if (card_info._cardType == GlobalDefines.eImageTargetType.Skill)
			{
				texture_igras.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasSkillIcon(CYVATIX.TBL.Table_Skill.Data.GetItem(card_info._tableKey)._icon);
			}
			else if(card_info._cardType == GlobalDefines.eImageTargetType.Item)
			{
				texture_igras.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadItemCard(CYVATIX.TBL.Table_Item.Data.GetItem(card_info._tableKey)._icon);
			}
		}
		else
		{
			texture_igras.mainTexture = null;
		}
	}
}
