/*
 * One skill card entry in a card list, set up with table data through SetItem before Start. Start
 * fills the picture, name, grade frame, attack value and attack-type icon from that data, and
 * hides the timer, count and remaining-time parts. A click plays a sound and passes the table
 * entry to eventClick.
 */
using UnityEngine;

using CYVATIX.TBL;
using static CYVATIX.TBL.Table_Skill;

using JiniUtilities;

public class UISkillItemInBible : MonoBehaviour 
{
	[SerializeField] UISprite sprite_property;
	[SerializeField] UISprite sprite_att;
	[SerializeField] UILabel label_att;
	
	[SerializeField] UISprite sprite_timer;
	[SerializeField] UISprite sprite_bg;
	[SerializeField] UISprite sprite_bg_frame;
	[SerializeField] UITexture texture_pic;
	[SerializeField] UILabel label_name;
	[SerializeField] UILabel label_count;
	[SerializeField] UILabel label_remain_time;

	private Table_Skill.Data.Values card_info;
	private TBUserSkillCards card_data;

	public bool show_attack_value = false;
	public System.Action<Table_Skill.Data.Values> eventClick;

	void Start () 
	{
		label_remain_time.gameObject.SetActive(false);
		label_count.enabled = false;

		// Without card data the picture, name, frame and icons keep the prefab's look.
		if (card_info != null)
		{ 
			texture_pic.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasSkillCard(card_info._icon);
			label_name.text = TableManager.GetString(card_info._name);
			
			sprite_timer.enabled = false;
			
			SetFrame(card_info._grade);

			label_att.text = string.Format("+{0}", card_info._att);
			sprite_att.spriteName = "Icon_At";

			// The attack text is always filled but shown only when show_attack_value is true,
			// which must be set before Start.
			label_att.enabled = show_attack_value;
			sprite_att.enabled = show_attack_value;
			
			SetSpriteAttackType(card_info._attType);
		}
	}
	
	/// <summary>
	/// Types not listed keep the prefab's sprite.
	/// </summary>
	void SetSpriteAttackType(Table_Enum.eAttType type)
	{
		switch (type)
		{
			case Table_Enum.eAttType._Charge :
				sprite_property.spriteName = "Inventory_Rush";
				break;
			
			case Table_Enum.eAttType._Counter :
				sprite_property.spriteName = "Inventory_Counter";
				break;
			
			case Table_Enum.eAttType._Evasion :
				sprite_property.spriteName = "Inventory_ReturnRush";
				break;
			
			case Table_Enum.eAttType._RangeCharge :
				sprite_property.spriteName = "Inventory_Longterm";
				break;
		}
	}
	
	/// <summary>
	/// Grade 5 gets gold, 4 silver, and every other value, including 0 or above 5, bronze.
	/// </summary>
	void SetFrame(int grade)
	{
		switch (grade)
		{
			case 5 :
				sprite_bg.spriteName = "Igras_Gold_Bg";
				sprite_bg_frame.spriteName = "Igras_Gold_Line";
				break;
			
			case 4 :
				sprite_bg.spriteName = "Igras_Silver_Bg";
				sprite_bg_frame.spriteName = "Igras_Silver_Line";
				break;

			default :
				sprite_bg.spriteName = "Igras_Bronze_Bg";
				sprite_bg_frame.spriteName = "Igras_Bronze_Line";
				break;
		}
	}

	/// <summary>
	/// Must be called before Start, which reads card_info once.
	/// </summary>
	public void SetItem(Table_Skill.Data.Values card_info, TBUserSkillCards card_data)
	{ 
		this.card_info = card_info;
		this.card_data = card_data;
	}

	public void Click_Item()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_selectcard);

		// Passes the stored table entry, which is null if SetItem was never called.
		if (eventClick != null)
			eventClick(card_info);
	}
}
