/*
 * Fills a grid with one entry for each Igras table row whose default card value is 0, and marks
 * each entry by whether the player's converted cards contain that row. Clicking an entry opens a
 * details panel next to this one. At most one details panel is kept open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JiniUtilities;
using CYVATIX.TBL;
public class Panel_Bible : Panel_Base {
	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private UIScrollView scrollview;

	private GameObject go_bible_detail;
	// Use this for initialization
	void Start () 
	{
		Show(true, false);
		//Add BibleCards
		//보유카드
		Table_Igras.Data.Values[] my_cards = GenericSingleton<GamePlayer>.Instance.ConvertCharacterCards();
		// Copied into a list so that Contains can be checked for each table row.
		List<Table_Igras.Data.Values> HaveCards = new List<Table_Igras.Data.Values>(my_cards);
		foreach (var item in Table_Igras.Data._list) 
		{
            if(item._default_card == 0)
            {
			    AddBibleCard(item, HaveCards.Contains(item));
            }
		}
	}
    protected override void OnDestroy()
    {
        base.OnDestroy();
		// The details panel is parented to this panel's parent, not to this panel, so it has to be
		// destroyed explicitly.
		if(go_bible_detail)
		{
			Destroy(go_bible_detail);
		}
    }
	private void AddBibleCard(Table_Igras.Data.Values item, bool hasItem)
	{
		GameObject go = NGUITools.AddChild(grid.gameObject, PrefabLoader.GetPrefab("UIBibleItem"));
		go.GetComponent<UIBibleItem>().SetItem(item, hasItem);
		go.GetComponent<UIBibleItem>().eventClickItem = Click_Item;
	}
	public void Click_Close()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);
		Destroy(gameObject);
	}
	private void Click_Item(Table_Igras.Data.Values item)
	{
		// A new click replaces any details panel that is already open.
		if(go_bible_detail)
		{
			Destroy(go_bible_detail);
		}
		go_bible_detail = NGUITools.AddChild(transform.parent.gameObject, PrefabLoader.GetPrefab("Panel_BibleDetails"));
		// Set two depth steps above this panel so the details draw over it.
		go_bible_detail.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 2;
		go_bible_detail.GetComponent<Panel_BibleDetails>().item = item;
	}
}
