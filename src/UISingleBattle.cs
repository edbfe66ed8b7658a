/*
 * Single-battle setup screen that offers three randomly chosen opponent cards from the Igras
 * table. ShowCards builds a fresh table of three UISingleTargetCard rows and wires their clicks to
 * SelectCard, which keeps exactly one card checked and remembers it. Click_StartBattle writes the
 * chosen opponent and slot limits to GamePlayer, with fewer skill slots in random-skill mode, then
 * loads the game scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using CYVATIX.TBL;
using static CYVATIX.TBL.Table_Enum;
using static CYVATIX.TBL.Table_Skill;
using static CYVATIX.TBL.Table_Igras;

using JiniUtilities;

public class UISingleBattle : Panel_Base
{
	[SerializeField] GameObject tableWrapper;
	[SerializeField] UILabel label_jpoint;
	
	private UITable uitable_single_cards;
	private UISingleTargetCard[] cards;
	private UISingleTargetCard selected;

	[HideInInspector] public bool isRandomSkill = false;
	
	void Start ()
	{
		// Group separators are added, e.g. 12345 shows as "12,345".
		label_jpoint.text = string.Format("{0:n0}", GamePlayer.Instance.GOLD);
		ShowCards();
	}
	
	void Update () {
	
	}

	public void ShowCards()
	{
		// Destroying the old table first lets a reset replace all three cards instead of adding
		// more.
		if (uitable_single_cards != null)
			Destroy(uitable_single_cards.gameObject);
		
		uitable_single_cards = NGUITools.AddChild<UITable>(tableWrapper);

		cards = new UISingleTargetCard[3];

		UISingleTargetCard[] scripts = new UISingleTargetCard[3];
		scripts[0] = NGUITools.AddChild(uitable_single_cards.gameObject, PrefabLoader.GetPrefab(typeof(UISingleTargetCard).Name)).GetComponent<UISingleTargetCard>();
		scripts[1] = NGUITools.AddChild(uitable_single_cards.gameObject, PrefabLoader.GetPrefab(typeof(UISingleTargetCard).Name)).GetComponent<UISingleTargetCard>();
		scripts[2] = NGUITools.AddChild(uitable_single_cards.gameObject, PrefabLoader.GetPrefab(typeof(UISingleTargetCard).Name)).GetComponent<UISingleTargetCard>();

		List<int> list_defaultIgras = new List<int>();
		// Candidates are table entries whose _default_card is 0.
		foreach (Table_Igras.Data.Values v in Table_Igras.Data._list)
		{
			if ( v._default_card == 0 )
				list_defaultIgras.Add(v._key);
		}
		// Sorting by a fresh random number per element shuffles the keys, so the first three give
		// three different list entries.
		list_defaultIgras = list_defaultIgras.OrderBy(key => Random.Range(0, int.MaxValue)).ToList();

		// The shuffled list needs at least three candidates, or the index throws.
		for (int i=0; i<3; ++i)
		{
			UISingleTargetCard script = scripts[i];
			Table_Igras.Data.Values infoIgras = Table_Igras.Data._map[ list_defaultIgras[i] ];
			
			script.SetIgras(infoIgras);
			script.eventClickCard = SelectCard;

			cards[i] = script;
		}

		// Negative horizontal padding draws the cards closer together before Reposition lays them
		// out.
		uitable_single_cards.padding = new Vector2(-30f, 0f);

		uitable_single_cards.Reposition();
	}

	/// <summary>
	/// Unchecks every other card and checks the clicked one, which Click_StartBattle later reads.
	/// </summary>
	void SelectCard(UISingleTargetCard selected)
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_tap);

		foreach (UISingleTargetCard card in cards)
		{
			if (card != selected)
				card.SetCheck(false);
		}
		
		selected.SetCheck(true);
		this.selected = selected;
	}
	
	public void Click_StartBattle()
	{
		if (selected == null)
		{
			GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
			ShowMessage("대전 상대가 선택되지 않았습니다.\n\n대전 상대를 선택해주세요.", Panel_MessageDialog.MessageType.OK);
		}
		else
		{
			GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
			GamePlayer.Instance.single_battle_info = new SingleBattleInfo(selected.GetIgras(), 6);
			GamePlayer.Instance.player_battle_type = isRandomSkill ? GlobalDefines.eBattleType.eBT_Training_Random : GlobalDefines.eBattleType.eBT_Training;
			GamePlayer.Instance.player_max_item_card_slot = 1;
			// Random-skill mode allows no skill cards, the normal mode five; both allow one item
			// card.
			GamePlayer.Instance.player_max_skill_card_slot = isRandomSkill ? 0 : 5;
			
			StartCoroutine(CoShowScene("Scene_Game"));
		}
	}

	public void eventClickSlot(int slot_count)
	{ 
	}

	public void Click_ResetBattle()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
		ShowCards();
	}
}
