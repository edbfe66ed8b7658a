/*
 * One opponent card in the single-battle list. SetIgras must give it table data before Start,
 * which then fills the name, stats, attribute icon, portrait and grade stars and starts unchecked.
 * SetCheck toggles the selection marker, and a click plays a sound and passes the card to
 * eventClickCard.
 */
using UnityEngine;

using CYVATIX.TBL;
using static CYVATIX.TBL.Table_Skill;
using static CYVATIX.TBL.Table_Igras;

using JiniUtilities;

public class UISingleTargetCard : MonoBehaviour 
{
	[SerializeField] UITexture texture_igras_portrait;
	[SerializeField] UILabel label_name;
	[SerializeField] UISprite sprite_property;
	[SerializeField] UILabel label_attack;
	[SerializeField] UILabel label_healthpower;
	[SerializeField] UILabel label_defense;
	[SerializeField] UILabel label_difficult;
	[SerializeField] UISprite[] stars;
	[SerializeField] GameObject go_select;

	public System.Action<UISingleTargetCard> eventClickCard;
	
	private Table_Igras.Data.Values igras_info;
	
	void Start () 
	{
		label_name.text = TableManager.GetString(igras_info._name);
		label_attack.text = igras_info._cardPrint_att.ToString();
		label_healthpower.text = igras_info._cardPrint_hp.ToString();
		label_defense.text = igras_info._cardPrint_def.ToString();

		// Each attribute picks its icon sprite; _None hides the icon, and any unlisted value keeps
		// the prefab's sprite.
		switch (igras_info._attribute)
		{
			case Table_Enum.eAttributeType._Fire:
				sprite_property.spriteName = "fire_Icon";
			break;
			
			case Table_Enum.eAttributeType._Water:
				sprite_property.spriteName = "Water_Icon";
				break;
			
			case Table_Enum.eAttributeType._Grass:
				sprite_property.spriteName = "Forest_Icon";
				break;
			
			case Table_Enum.eAttributeType._Earth:
				sprite_property.spriteName = "Ground_Icon";
				break;
			
			case Table_Enum.eAttributeType._Electric:
				sprite_property.spriteName = "Thunder_Icon";
				break;
			
			case Table_Enum.eAttributeType._Ice:
				sprite_property.spriteName = "Ice_Icon";
				break;
			
			case Table_Enum.eAttributeType._Fight:
				sprite_property.spriteName = "Fight_Icon";
				break;
			
			case Table_Enum.eAttributeType._Poison:
				sprite_property.spriteName = "Poison_Icon";
				break;
			
			case Table_Enum.eAttributeType._Wind:
				sprite_property.spriteName = "Wind_Icon";
				break;
			
			case Table_Enum.eAttributeType._None:
				sprite_property.gameObject.SetActive(false);
				break;
		}

		texture_igras_portrait.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasPortrait(igras_info._key.ToString());
		
		// Hides stars from index grade up to 4, e.g. grade 3 leaves stars 0 to 2 visible; stars
		// must hold five entries.
		for (int i=igras_info._grade; i<5; ++i)
		{
			stars[i].enabled = false;
		}

		SetCheck(false);
	}
	
	public void SetIgras(Table_Igras.Data.Values val)
	{
		// A null entry is logged and replaced with the table's first entry, so Start always has
		// data.
		if (val == null)
		{
			Debug.LogError("Igras key is invalid.");
			val = Table_Igras.Data._list[0];
		}
		
		igras_info = val;
	}
	
	public Table_Igras.Data.Values GetIgras()
	{
		return igras_info;
	}

	public void SetCheck(bool check)
	{
		go_select.SetActive(check);
	}

	public void Click_Card()
	{
		// The sound plays even when no handler is assigned.
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_selectcard);
		
		if (eventClickCard != null)
			eventClickCard(this);
	}
}
