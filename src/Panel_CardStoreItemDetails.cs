/*
 * Shows one Igras card's name, grade stars, price, stats, attribute and description, and reports a
 * purchase through eventClickPurchase. item and eventClickPurchase are assigned by the creator
 * right after instantiation. That works because every label is filled in Start, which Unity runs
 * later than Awake.
 */
using UnityEngine;

using CYVATIX;
using CYVATIX.TBL;

public class Panel_CardStoreItemDetails : Panel_Base
{
	[SerializeField] private UILabel lable_card_name;
	[SerializeField] private GameObject[] go_stars;

	[SerializeField] private UILabel lable_card_price;
	[SerializeField] private UILabel lable_card_hp;
	[SerializeField] private UILabel lable_card_def;
	[SerializeField] private UILabel lable_card_att;
	[SerializeField] private UILabel lable_card_property;
	[SerializeField] private UILabel lable_card_desc;
	[SerializeField] private UILabel lable_card_price_in_button;

	[SerializeField] private UICardStoreIgras uiCardStoreIgras;

	/// <summary>
	/// Must be set before Start runs; Start reads it without a null check.
	/// </summary>
	[HideInInspector] public Table_Igras.Data.Values item;

	[HideInInspector] public System.Action<Table_Igras.Data.Values> eventClickPurchase;
	
	void Awake()
	{
	}

	void Start()
	{
		Show (true, false);

		lable_card_name.text = string.Format("{0} 카드 5장", TableManager.GetString(item._name));

		// Hides stars from index _grade up to 4. Grade 3 leaves stars 0 to 2 visible, and grade 5
		// or more hides none. A negative grade would index out of range.
		for (int i = item._grade; i < 5; ++i)
		{
			go_stars[i].SetActive(false);
		}

		lable_card_price.text = string.Format("{0:n0}", item._card_gold);
		// NGUI colour tags: each [rrggbb] starts a colour and [-] ends it, so caption and value
		// get different colours.
		lable_card_hp.text = string.Format("[edd8a8]체력[-] [ff7c35]{0}[-]", item._cardPrint_hp);
		lable_card_def.text = string.Format("[edd8a8]방어력[-] [ff7c35]{0}[-]", item._cardPrint_def);
		lable_card_att.text = string.Format("[edd8a8]공격력[-] [ff7c35]{0}[-]", item._cardPrint_att);
		lable_card_property.text = string.Format("[edd8a8]속성[-] [ff7c35]{0}[-]", GetAttributeString(item._attribute));
		lable_card_desc.text = TableManager.GetString(item._Desc);
		lable_card_price_in_button.text = string.Format("{0:n0}", item._card_gold);

		uiCardStoreIgras.SetItem(item);
	}
	
	/// <summary>
	/// _None returns a literal string, and the nine other listed attributes map to string table ids
	/// 501 to 509. Any value not listed returns an empty string.
	/// </summary>
	public string GetAttributeString(Table_Enum.eAttributeType type)
	{
		switch (type)
		{
		case Table_Enum.eAttributeType._None: return "없음";
		case Table_Enum.eAttributeType._Fire: return TableManager.GetString(501);
		case Table_Enum.eAttributeType._Water: return TableManager.GetString(502);
		case Table_Enum.eAttributeType._Grass: return TableManager.GetString(503);
		case Table_Enum.eAttributeType._Earth: return TableManager.GetString(504);
		case Table_Enum.eAttributeType._Electric: return TableManager.GetString(505);
		case Table_Enum.eAttributeType._Ice: return TableManager.GetString(506);
		case Table_Enum.eAttributeType._Fight: return TableManager.GetString(507);
		case Table_Enum.eAttributeType._Poison: return TableManager.GetString(508);
		case Table_Enum.eAttributeType._Wind: return TableManager.GetString(509);
		}

		return string.Empty;
	}

	private void eventClickToPlay(Table_Skill.Data.Values skill)
	{
		// Both name-started coroutines are stopped first, so the one-shot animation never runs
		// alongside another.
		StopCoroutine("CoPlayAnimations");
		StopCoroutine("CoPlayAnimationOnce");
		StartCoroutine("CoPlayAnimationOnce", skill);
		
	}

	public void Click_Back()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
		

		Destroy(this.gameObject);

		
	}
	public void Click_Purchase()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

		// The handler runs before this panel is destroyed; a null handler throws.
		eventClickPurchase(item);

		Destroy(this.gameObject);
	}

}
