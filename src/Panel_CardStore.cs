/*
 * Runs the card shop screen. It shows the player's gold and opens purchase flows for skill, item
 * and Igras cards. Skill and item purchases open a fixed-price confirmation dialog. Igras
 * purchases open a list panel whose detail view passes the chosen table row back here. A confirmed
 * purchase checks gold locally, shows a wait indicator and calls the matching WebAgent buy method.
 * On a success code it adds the returned card to the GamePlayer singleton, opens a card details
 * panel above this one, subtracts the price from the local gold and refreshes the label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

using CYVATIX.TBL;
using JiniUtilities;

public class Panel_CardStore : Panel_Base {

	/// <summary>
	/// Gold label assigned in the Inspector. Only UpdateGoldText writes it, and that runs on Start
	/// and after each successful purchase.
	/// </summary>
	[SerializeField] private UILabel label_gold;

    void Start()
    {
        // The label is filled before Panel_Base's Show(true, false) is called.
        UpdateGoldText();
        Show(true, false);
    }

    private void UpdateGoldText()
    {
        // GOLD is read from the GamePlayer singleton on every call, so a SetGold just made is
        // shown at once. The {0:n0} format adds group separators and no decimals: 12500 becomes
        // "12,500 G" under a comma-grouping culture.
        label_gold.text = string.Format("{0:n0} G", GenericSingleton<GamePlayer>.Instance.GOLD);
    }
    
    /// <summary>
    /// Nothing is spent when the button is pressed. This method only opens the confirmation dialog
    /// and hands it a callback, which runs when the dialog fires eventPurchaseOK.
    /// </summary>
    public void Click_Buy_SkillCard() {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
        // The price is read once, from the gacha info row with key 2 (the item flow uses key 3).
        // The closure captures it, so the same value is shown, checked and deducted. GetItem's
        // result is dereferenced directly, so that row must exist.
        int gold = Table_Gacha_Info.Data.GetItem(2)._card_gold;
        // The dialog is instantiated as a child of this panel, so it is destroyed along with this
        // panel.
        var go = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_CardBuyDialog"));
        go.GetComponent<Panel_CardBuyDialog>().SetPrice(gold);
        go.GetComponent<Panel_CardBuyDialog>().message = "스킬(랜덤 뽑기)카드\n[5회 이용권]을 구입하시겠습니까?";
        // Runs when the player confirms in the dialog. The local HasGold check decides whether a
        // request is sent at all. The server still returns its own result code, handled in the
        // success callback.
        go.GetComponent<Panel_CardBuyDialog>().eventPurchaseOK = () => {
            GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_gacha);
            if (GenericSingleton<GamePlayer>.Instance.HasGold(gold))
            {
                // The wait indicator stays up until one of the three WebAgent callbacks runs. Each
                // callback hides it before doing anything else.
                ShowWaitMessage(true);
                //결재완료시, 웹서비스 이용. 뽑기 결과를 받아옴
                MonoSingleton<WebAgent>.Instance.BuySkillCard(GenericSingleton<GamePlayer>.Instance.SID,
                                                            0,
                                                            (result) => {

														        // Success callback. The indicator is hidden before
														        // parsing, so it is already gone if a cast or lookup
														        // below throws.
														        ShowWaitMessage(false);
                                                                // The response's "result" entry must be a
                                                                // Dictionary<string, object>, or this cast throws.
                                                                Dictionary<string, object> resultMap = (Dictionary<string, object>)((IDictionary<string, object>)result.ResultDictionary)["result"];
                                                                
                                                                // Convert.ToInt32 accepts whichever boxed numeric
                                                                // type the response parser produced, such as long or
                                                                // double. A key missing from resultMap throws
                                                                // KeyNotFoundException from the Dictionary indexer.
                                                                int error = System.Convert.ToInt32(resultMap["error"]);
                                                                int card_id = System.Convert.ToInt32(resultMap["card_id"]);
                                                                // card_count goes into the new card record as
                                                                // received. The code does not add it to any count
                                                                // already held.
                                                                int card_count = System.Convert.ToInt32(resultMap["card_count"]);
                                                                
                                                                //클라단 처리. 뽑기에 성공하면, 유저에게 스킬카드를 추가하고, UI로 결과를 출력
                                                                if (error == 0)
                                                                {
                                                                    // Error 0 means the draw succeeded. The returned
                                                                    // card_id is then looked up in the local skill
                                                                    // table. A null row only logs an error, and leaves
                                                                    // the player's cards and local gold untouched.
                                                                    var skill = Table_Skill.Data.GetItem(card_id);
                                                                    if (skill != null)
                                                                    {
                                                                        // Success sound plays only once the drawn skill is
                                                                        // found in the table.
                                                                        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_buy);
                                                                        //클라에서 스킬카드 추가
                                                                        var hasItem = GenericSingleton<GamePlayer>.Instance.GetSkillCard(card_id);
                                                                        // The stored record keeps the timelimit of a skill
                                                                        // card already held; for a new card it uses the
                                                                        // current UTC time. The last argument is true when
                                                                        // the table row has _default_card == 1. The two
                                                                        // leading zeros are passed as-is.
                                                                        GenericSingleton<GamePlayer>.Instance.SetCard(
                                                                                new TBUserSkillCards(
                                                                                    0, 
                                                                                    0,
                                                                                    card_id, 
                                                                                    card_count, 
                                                                                    hasItem != null ? hasItem.timelimit : DateTime.UtcNow, 
                                                                                    skill._default_card == 1));
                                                                        
                                                                        //UI에서 
                                                                        //(기존에 포이처럼) 획득 카드 이미지 보여주기.
                                                                        var go_preview = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_CardDetails_Skill"));
                                                                        // The preview is parented to the first UIRoot rather
                                                                        // than to this panel, and drawn two depth steps
                                                                        // above this panel: depth 10 here gives 12 there.
                                                                        go_preview.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth+2;
                                                                        go_preview.GetComponent<Panel_CardDetails_Skill>().item = Table_Skill.Data.GetItem(card_id);
                                                                        // GetSkillCard runs after SetCard, so the preview
                                                                        // shows the record just stored, not the one held
                                                                        // before the draw.
                                                                        go_preview.GetComponent<Panel_CardDetails_Skill>().uiInventorySkill.SetItem(Table_Skill.Data.GetItem(card_id), GenericSingleton<GamePlayer>.Instance.GetSkillCard(card_id));
                                                                        // Skill previews show the attack value and hide the
                                                                        // limit display. The item flow shows attributes
                                                                        // instead.
                                                                        go_preview.GetComponent<Panel_CardDetails_Skill>().uiInventorySkill.show_attack_value = true;
                                                                        go_preview.GetComponent<Panel_CardDetails_Skill>().uiInventorySkill.show_limit = false;
                                                                        go_preview.GetComponent<Panel_CardDetails_Skill>().is_gacha_card = true;

                                                                        // 골드 갱신
                                                                        GenericSingleton<GamePlayer>.Instance.SetGold(GenericSingleton<GamePlayer>.Instance.GOLD - gold);
                                                                        // Local gold is reduced only after a success code
                                                                        // and a known card. With 12,000 gold and a 3,000
                                                                        // price, SetGold stores 9,000 and this call shows
                                                                        // "9,000 G".
                                                                        UpdateGoldText();
                                                                    }
                                                                    else
                                                                    {
                                                                        Debug.LogError("DO UPDATE CLIENT");
                                                                    }
                                                                }
                                                                else if (error == 2)
                                                                {
                                                                    // Error 2 is the server's own gold-shortage result,
                                                                    // shown with the same message as the local check.
                                                                    // Codes other than 0 and 2 only hide the wait
                                                                    // indicator.
                                                                    ShowMessage("골드가 부족합니다.\n\n챌린지 모드의 승리보상을 통해 골드를 획득하시거나,\n\n가까운 문구 * 완구점 및 온라인 마켓을 통하여,\n\n실물 카드를 구매하시기 바랍니다.", Panel_MessageDialog.MessageType.OK);
                                                                }

                                                            },
                                                             (error) => { ShowWaitMessage(false); ShowMessage("잠시후 다시 시도해주세요.", Panel_MessageDialog.MessageType.OK); Debug.LogError(error.WebErrorMessage); },
                                                             (isSessionExpire) =>
                                                             {
                                                                 // Third callback. isSessionExpire picks WebAgent's
                                                                 // session-out handling when true and its
                                                                 // network-disconnect handling when false. The
                                                                 // indicator is hidden in both cases.
                                                                 ShowWaitMessage(false);
                                                                 if (isSessionExpire) MonoSingleton<WebAgent>.Instance.SendSessionOut();
                                                                 else MonoSingleton<WebAgent>.Instance.SendNetworkDisconnect();
                                                             }

                                                             );
            }
            else
            {
                // On a failed local gold check the confirmation dialog is destroyed, then the
                // shortage message is shown. No request is sent.
                Destroy(go);

                ShowMessage("골드가 부족합니다.\n\n챌린지 모드의 승리보상을 통해 골드를 획득하시거나,\n\n가까운 문구 * 완구점 및 온라인 마켓을 통하여,\n\n실물 카드를 구매하시기 바랍니다.", Panel_MessageDialog.MessageType.OK);
            }
        };
	}

	/// <summary>
	/// Same flow as the skill purchase but with gacha info key 3, BuyItemCard, the item table and
	/// the item details prefab. Here the gacha sound plays only after the local gold check passes.
	/// </summary>
	public void Click_Buy_ItemCard()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

		// The price is captured once for display, the local check and the later deduction.
		int gold = Table_Gacha_Info.Data.GetItem(3)._card_gold;
		var go = NGUITools.AddChild  (this.gameObject, PrefabLoader.GetPrefab("Panel_CardBuyDialog"));
		go.GetComponent<Panel_CardBuyDialog>().SetPrice(gold);
	    go.GetComponent<Panel_CardBuyDialog>().message = "아이템(랜덤 뽑기)카드\n[5회 이용권]을 구입하시겠습니까?";
	    go.GetComponent<Panel_CardBuyDialog>().eventPurchaseOK = () =>
	    {
	        // Only an affordable purchase reaches the server. Otherwise the branch below closes
	        // the dialog.
	        if (GenericSingleton<GamePlayer>.Instance.HasGold(gold))
	        {
	            GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_gacha);
	            ShowWaitMessage(true);
	            //결재완료시, 웹서비스 이용. 뽑기 결과를 받아옴
	            MonoSingleton<WebAgent>.Instance.BuyItemCard(GenericSingleton<GamePlayer>.Instance.SID,
	                0,
	                (result) =>
	                {
                        ShowWaitMessage(false);
                        // The raw response is logged before parsing, so it is visible even when
                        // parsing fails.
                        Debug.Log(result.RawResult);
	                    Dictionary<string, object> resultMap = (Dictionary<string, object>) ((IDictionary<string, object>) result.ResultDictionary)["result"];

	                    // Same response shape as the skill flow: error, card_id and card_count
	                    // inside "result".
	                    int error = System.Convert.ToInt32(resultMap["error"]);
	                    int card_id = System.Convert.ToInt32(resultMap["card_id"]);
	                    int card_count = System.Convert.ToInt32(resultMap["card_count"]);

	                    //클라단 처리. 뽑기에 성공하면, 유저에게 아이템카드를 추가하고, UI로 결과를 출력
	                    if (error == 0)
	                    {
	                        // A card_id missing from the local item table logs an error and
	                        // changes neither cards nor gold.
	                        var item = Table_Item.Data.GetItem(card_id);
	                        if (item != null)
	                        {
                                GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_buy);
	                            //클라에서 아이템카드 추가
	                            var hasItem = GenericSingleton<GamePlayer>.Instance.GetItemCard(card_id);
	                            // Same record rule as skill cards: an existing card's timelimit is
	                            // kept, otherwise the current UTC time is used.
	                            GenericSingleton<GamePlayer>.Instance.SetCard(
	                                new TBUserItemCards(
	                                    0, 
                                        0,
	                                    card_id,
	                                    card_count,
	                                    hasItem != null ? hasItem.timelimit : DateTime.UtcNow,
	                                    item._default_card == 1));

	                            //UI에서 
                                //(기존에 포이처럼) 획득 카드 이미지 보여주기.
	                            var go_preview = NGUITools.AddChild(UIRoot.list[0].gameObject,
	                                PrefabLoader.GetPrefab("Panel_CardDetails_Item"));
	                            // Same layering as the skill preview: child of the first UIRoot,
	                            // two depth steps above this panel.
	                            go_preview.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 2;
	                            go_preview.GetComponent<Panel_CardDetails_Item>().item = Table_Item.Data.GetItem(card_id);
	                            // The item card record is fetched after SetCard, so the preview
	                            // reflects the new holding.
	                            go_preview.GetComponent<Panel_CardDetails_Item>().uiInventoryItem.SetItem(Table_Item.Data.GetItem(card_id),
	                                                                                                        GenericSingleton<GamePlayer>.Instance.GetItemCard(card_id));
                                go_preview.GetComponent<Panel_CardDetails_Item>().uiInventoryItem.show_attr = true;
	                            go_preview.GetComponent<Panel_CardDetails_Item>().uiInventoryItem.show_limit = false;
	                            go_preview.GetComponent<Panel_CardDetails_Item>().is_gacha_card = true;
                                // 골드 갱신
                                GenericSingleton<GamePlayer>.Instance.SetGold(GenericSingleton<GamePlayer>.Instance.GOLD - gold);
                                // Shows gold reduced by the price captured when the button was
                                // pressed.
                                UpdateGoldText();
	                        }
	                        else
	                        {
	                            Debug.LogError("DO UPDATE CLIENT");
	                        }
	                    }
	                    else if (error == 2)
	                    {
	                        ShowMessage("골드가 부족합니다.\n\n챌린지 모드의 승리보상을 통해 골드를 획득하시거나,\n\n가까운 문구 * 완구점 및 온라인 마켓을 통하여,\n\n실물 카드를 구매하시기 바랍니다."
	                            , Panel_MessageDialog.MessageType.OK);
	                    }

	                },
	                (error) =>
	                {
	                    // Request failure: the indicator is hidden, a retry message is shown and
	                    // the web error text is logged.
	                    ShowWaitMessage(false);
	                    ShowMessage("잠시후 다시 시도해주세요.", Panel_MessageDialog.MessageType.OK); Debug.LogError(error.WebErrorMessage);
	                },
	                (isSessionExpire) =>
	                {
                        ShowWaitMessage(false);
	                    if (isSessionExpire) MonoSingleton<WebAgent>.Instance.SendSessionOut();
	                    else MonoSingleton<WebAgent>.Instance.SendNetworkDisconnect();
	                }

	                );
	        }
	        else
	        {
	            // Gold is short: the dialog closes and the shortage message appears without any
	            // server call.
	            Destroy(go);

	            ShowMessage("골드가 부족합니다.\n\n챌린지 모드의 승리보상을 통해 골드를 획득하시거나,\n\n가까운 문구 * 완구점 및 온라인 마켓을 통하여,\n\n실물 카드를 구매하시기 바랍니다.", Panel_MessageDialog.MessageType.OK);
	        }
	    };
	}

	/// <summary>
	/// Opens the Igras list instead of a fixed-price dialog. The price and key come from the row
	/// the player picks there, delivered through the list's eventClickPurchase.
	/// </summary>
	public void Click_Buy_IgrasCard()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

		var go = NGUITools.AddChild  (this.gameObject, PrefabLoader.GetPrefab("Panel_CardStore_IgrasList"));
		go.GetComponent<Panel_CardStore_IgrasList>().eventClickPurchase =
			(x) =>
			{
				// x is the Igras table row picked in the details panel. Its _card_gold is the
				// price checked here, and its _key is sent to the server as a string.
				if (GenericSingleton<GamePlayer>.Instance.HasGold(x._card_gold))
				{
					GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_gacha);

					// The indicator is hidden again by whichever of the three callbacks runs.
					ShowWaitMessage(true);
					//결재완료시, 웹서비스 이용. 뽑기 결과를 받아옴
					MonoSingleton<WebAgent>.Instance.BuyIgrasCard(GenericSingleton<GamePlayer>.Instance.SID,
																 x._key.ToString(),
                                                                (result) =>
                                                                {
                                                                    ShowWaitMessage(false);
                                                                    Debug.Log(result.RawResult);
                                                                    Dictionary<string, object> resultMap = (Dictionary<string, object>)((IDictionary<string, object>)result.ResultDictionary)["result"];

                                                                    int error = System.Convert.ToInt32(resultMap["error"]);
                                                                    int card_id = System.Convert.ToInt32(resultMap["card_id"]);
                                                                    int card_count = System.Convert.ToInt32(resultMap["card_count"]);

                                                                    //클라단 처리. 뽑기에 성공하면, 유저에게 이그라스카드를 추가하고, UI로 결과를 출력
                                                                    if (error == 0)
                                                                    {
                                                                        // The server's card_id is looked up in the Igras
                                                                        // table. This row, rather than x, supplies the price
                                                                        // subtracted below.
                                                                        var igras = Table_Igras.Data.GetItem(card_id);
                                                                        if (igras != null)
                                                                        {
                                                                            GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_buy);
                                                                            //클라에서 이그라스카드 추가
                                                                            var hasItem = GenericSingleton<GamePlayer>.Instance.GetIgrasCard(card_id);
                                                                            // Timelimit of an Igras card already held is kept; a
                                                                            // new card gets the current UTC time.
                                                                            GenericSingleton<GamePlayer>.Instance.SetCard(
                                                                                new TBUserIgrasCards(
                                                                                    0,
                                                                                    0,
                                                                                    card_id,
                                                                                    card_count,
                                                                                    hasItem != null ? hasItem.timelimit : DateTime.UtcNow,
                                                                                    igras._default_card == 1));

                                                                            //UI에서 
                                                                            //(기존에 포이처럼) 획득 카드 이미지 보여주기.
                                                                            var go_preview = NGUITools.AddChild(UIRoot.list[0].gameObject,
                                                                                PrefabLoader.GetPrefab("Panel_CardDetails_Igras"));
                                                                            // Same layering as the other previews: first UIRoot,
                                                                            // two depth steps above this panel.
                                                                            go_preview.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 2;
                                                                            // The details panel receives the table row directly,
                                                                            // and gacha_card marks it as a drawn card.
                                                                            go_preview.GetComponent<Panel_CardDetails_Igras>().item = igras;
                                                                            go_preview.GetComponent<Panel_CardDetails_Igras>().gacha_card = true;
                                                                            // 골드 감소
                                                                            GenericSingleton<GamePlayer>.Instance.SetGold(GenericSingleton<GamePlayer>.Instance.GOLD - igras._card_gold);
                                                                            // Both this panel's label and the list panel's own
                                                                            // gold label are refreshed, since the list panel is
                                                                            // still open and each label shows gold separately.
                                                                            UpdateGoldText();
                                                                            go.GetComponent<Panel_CardStore_IgrasList>().UpdateGoldText();
                                                                        }
                                                                        else
                                                                        {
                                                                            Debug.LogError("DO UPDATE CLIENT");
                                                                        }


                                                                    }
                                                                    else if (error == 2)
                                                                    {
                                                                        ShowMessage("골드가 부족합니다.\n\n챌린지 모드의 승리보상을 통해 골드를 획득하시거나,\n\n가까운 문구 * 완구점 및 온라인 마켓을 통하여,\n\n실물 카드를 구매하시기 바랍니다."
                                                                            , Panel_MessageDialog.MessageType.OK);
                                                                    }

                                                                },
                                                                 (error) =>
                                                                 {
                                                                     ShowWaitMessage(false);
                                                                     ShowMessage("잠시후 다시 시도해주세요.", Panel_MessageDialog.MessageType.OK); Debug.LogError(error.WebErrorMessage);
                                                                 },
															     (isSessionExpire) =>
                                                                 {
                                                                     ShowWaitMessage(false);
																	 if (isSessionExpire) MonoSingleton<WebAgent>.Instance.SendSessionOut();
																	 else MonoSingleton<WebAgent>.Instance.SendNetworkDisconnect();
																 }

																 );
				}
				else
				{
					// Unlike the skill and item flows, nothing is destroyed here on a failed local
					// check. The list panel stays open and only the message is shown.
					ShowMessage("골드가 부족합니다.\n\n챌린지 모드의 승리보상을 통해 골드를 획득하시거나,\n\n가까운 문구 * 완구점 및 온라인 마켓을 통하여,\n\n실물 카드를 구매하시기 바랍니다.", Panel_MessageDialog.MessageType.OK);
				}
			};
	}

}
