/*
 * Lists every Igras table card whose _default_card is 0 as a store entry and opens a detail panel
 * for the entry clicked. Purchases from that panel are forwarded through eventClickPurchase, which
 * the card store sets. The card store calls UpdateGoldText after a purchase.
 */
using UnityEngine;
using CYVATIX;
using CYVATIX.TBL;
using JiniUtilities;
using System.Collections.Generic;

public class Panel_CardStore_IgrasList : Panel_Base {

	[SerializeField] private UILabel label_gold;
	[SerializeField] private UIGrid grid;
	[SerializeField] private UIScrollView scrollview;

	/// <summary>
	/// At most one detail panel exists. It is created under this panel's parent, not under this
	/// panel, so OnDestroy removes it explicitly.
	/// </summary>
	private GameObject go_detail;

	public System.Action<Table_Igras.Data.Values> eventClickPurchase;

	void Start()
	{
		Show(true, false);

		UpdateGoldText();

		Table_Igras.Data.Values[] values = GenericSingleton<GamePlayer>.Instance.ConvertCharacterCards();
		var cards = new List<Table_Igras.Data.Values>(values);
		// Only rows with _default_card == 0 become store entries.
		foreach (Table_Igras.Data.Values card in Table_Igras.Data._list)
		{
			if (card._default_card == 0)
			{
				AddStoreCard(card, cards.Contains(card));
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (go_detail)
		{
			Destroy(go_detail);
		}
	}

	void AddStoreCard (Table_Igras.Data.Values item, bool hasItem)
	{
		var go = NGUITools.AddChild  (grid.gameObject, PrefabLoader.GetPrefab("UICardStoreIgras"));
		// Each entry reports clicks to Click_Item with its table row.
		go.GetComponent<UICardStoreIgras>().SetItem(item);
		go.GetComponent<UICardStoreIgras>().eventClick = Click_Item;
	}

	public void Click_Close()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

		Destroy(this.gameObject);
	}

	void Click_Item(Table_Igras.Data.Values item)
	{
		if (go_detail)
		{
			Destroy(go_detail);
		}
		// Any detail panel already open is destroyed before the new one is created.
		go_detail = NGUITools.AddChild(this.transform.parent.gameObject, PrefabLoader.GetPrefab("Panel_CardStoreItemDetails"));
		go_detail.GetComponent<UIPanel>().depth = this.GetComponent<UIPanel>().depth+2;
		go_detail.GetComponent<Panel_CardStoreItemDetails>().item = item;
		// The lambda reads eventClickPurchase when purchase is clicked, so it uses whatever
		// handler is set at that moment.
		go_detail.GetComponent<Panel_CardStoreItemDetails>().eventClickPurchase = (p) => eventClickPurchase(p);
	}

	public void UpdateGoldText()
	{
		label_gold.text = string.Format("{0:n0} G", GenericSingleton<GamePlayer>.Instance.GOLD);
	}
}
