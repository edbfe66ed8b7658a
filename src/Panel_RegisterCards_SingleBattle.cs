/*
 * Drives the pre-battle card registration screen for a single battle against an AI opponent. Start
 * fills the second player from BattleManager's single_battle_info and marks it finished, then runs
 * CoRegisterCardForPlayer for the human player, who walks through the Igras, Item and SkillCard1–5
 * steps tracked by UIRegisterCardPlayer. Each step can be filled from a card recognised by the
 * shared ImgTargetDetector, polled in CoCardDetector, or from a card picked in the inventory
 * scroll list. Both routes end in Click_NextStep, which stores the card in the matching slot and
 * calls SetNextStep to advance the player, refresh the buttons and restart detection. Once the
 * human finishes, both players are handed to BattleManager.AddPlayer, the human first, and a final
 * Click_NextStep calls RegisterDistrict; playerCurrent, selected_item and check_detect are the
 * state shared by the coroutines and the button handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYVATIX.TBL;
using JiniUtilities;

public class Panel_RegisterCards_SingleBattle : Panel_Base
{
	[SerializeField]
	UILabel label_details;
	[SerializeField]
	UIRegisterCardPlayer player1;
	[SerializeField]
	UIRegisterCardPlayer player2;
	[SerializeField]
	UILabel label_desc;
	[SerializeField]
	UILabel label_notice;
	[SerializeField]
	GameObject go_buttons_wrapper;

	[SerializeField]
	UIButton button_select_item_in_inventory;
	[SerializeField]
	UIGrid grid;
	[SerializeField]
	UIScrollView scrollview;
	[SerializeField]
	GameObject go_selected;
	[SerializeField]
	GameObject go_wrapper_scrollmenu;
	[SerializeField]
	GameObject wrapper_openmycard;
	[SerializeField]
	GameObject go_button_openmycard;
	[SerializeField]
	GameObject go_button_no_has_item;
	[SerializeField]
	GameObject go_button_finishallstep;

	[SerializeField]
	GameObject go_Label_Alert_HasNoCard;

	[SerializeField]
	UISprite sprite_inventory_title;

	/// <summary>
	/// Card highlighted in the inventory list but not yet confirmed; Click_Selecte_MyCard passes it
	/// on, and ClearScrollbar resets it to null.
	/// </summary>
	UISingleBattleCardItem selected_UISingleBattleCardItem;


	UIRegisterCardPlayer playerCurrent;

	/// <summary>
	/// Table row of the card confirmed from the inventory. While it is non-null, Click_NextStep
	/// registers it instead of the camera-detected card and marks it as taken from inventory;
	/// SetNextStep clears it through ClearScrollbar, so each new step starts with camera input
	/// again.
	/// </summary>
	object selected_item;
	/// <summary>
	/// Tells Click_NextStep which table row type to cast selected_item to, so it must be set
	/// together with selected_item, as the eventClick*Card handlers do.
	/// </summary>
	GlobalDefines.eImageTargetType selected_item_type;

	/// <summary>
	/// Set only at the end of Start, after both players were added to BattleManager; IsComplete
	/// requires it, so Click_NextStep cannot reach RegisterDistrict before then.
	/// </summary>
	bool register_process_complete = false;

	ImgTargetDetector imgTargetDetector;
	/// <summary>
	/// Last detected card acted on by CoCardDetector's submit path, compared with IsEqual so the
	/// same card is not submitted twice in a row; ClearDetected resets it when the detector raises
	/// eventClearDetected.
	/// </summary>
	ImgTargetInfo last_image_target = new ImgTargetInfo(GlobalDefines.eImageTargetType.None, 0);

	/// <summary>
	/// Gate for CoCardDetector: the detector is read only while this is true, and SetNextStep sets
	/// it false for the None and Finish steps.
	/// </summary>
	bool check_detect = false;

	/// <summary>
	/// Sends player1's panel out to the left and player2's to the right. The detector subscription
	/// made here is removed in OnDestroy. UpdateUIState(None) runs before playerCurrent is set,
	/// which that case allows because it does not read playerCurrent.
	/// </summary>
	void Awake()
	{
		player1.hide_direction = UIRegisterCardPlayer.HideDirection.Left;
		player2.hide_direction = UIRegisterCardPlayer.HideDirection.Right;

		imgTargetDetector = GameManagerContainer.Instance.ImgTargetDetector;
		imgTargetDetector.eventClearDetected += ClearDetected;

		ClearScrollbar();
		UpdateUIState(GlobalDefines.eRegisterCardStep.None);
	}

	// register card for AI
	void RegisterCardForAIPlayer(UIRegisterCardPlayer player)
	{
		// Without battle info the AI player is left unfilled and an error is logged. Otherwise
		// slot 0 (item) and slots 1–5 (skills) are copied one to one from card_slots, which must
		// hold at least six entries, and SetFinished lets IsComplete later see this player as
		// done.
		if (BattleManager.Instance.single_battle_info == null)
		{
			Debug.LogError("NO BATTLE INFO");
			return;
		}

		player.SetIgras(new CardInfo(GlobalDefines.eImageTargetType.Igras, BattleManager.Instance.single_battle_info.selected_igras._key, false));
		player.SetSlot(0, BattleManager.Instance.single_battle_info.card_slots[0]);
		player.SetSlot(1, BattleManager.Instance.single_battle_info.card_slots[1]);
		player.SetSlot(2, BattleManager.Instance.single_battle_info.card_slots[2]);
		player.SetSlot(3, BattleManager.Instance.single_battle_info.card_slots[3]);
		player.SetSlot(4, BattleManager.Instance.single_battle_info.card_slots[4]);
		player.SetSlot(5, BattleManager.Instance.single_battle_info.card_slots[5]);
		player.SetFinished();
	}

	/// <summary>
	/// Runs once as a coroutine; the human's registration must finish before the AI is added, so
	/// BattleManager receives player1 first and player2 second.
	/// </summary>
	IEnumerator Start ()
	{
		player1.SetSummoner(GamePlayer.Instance.SUMMONER);
		// The AI summoner comes from BattleUtil.GetRandomSummoner, which is given the human's
		// summoner key.
		player2.SetSummoner(BattleUtil.GetRandomSummoner(GamePlayer.Instance.SUMMONER)._key);
		RegisterCardForAIPlayer(player2);

		yield return StartCoroutine(CoRegisterCardForPlayer(player1));

		// playerCurrent is switched to the AI only so the AddPlayer call below reads its slots;
		// every inventory flag is false because its cards come from battle info rather than from
		// the user's inventory.
		playerCurrent = player2;
		BattleManager.Instance.AddPlayer (
			playerCurrent.SummonerKey, 
			playerCurrent.igras_key, 
			false, 
			new CardInfo(playerCurrent.slot_card_type[0],playerCurrent.slot_key[0],false),
			new CardInfo(playerCurrent.slot_card_type[1],playerCurrent.slot_key[1],false),
			new CardInfo(playerCurrent.slot_card_type[2],playerCurrent.slot_key[2],false),
			new CardInfo(playerCurrent.slot_card_type[3],playerCurrent.slot_key[3],false),
			new CardInfo(playerCurrent.slot_card_type[4],playerCurrent.slot_key[4],false),
			new CardInfo(playerCurrent.slot_card_type[5],playerCurrent.slot_key[5],false)
			);
		ShowDesc("모든 카드 등록이 완료되었습니다.");
		// Detection and the button row are turned off so neither CoCardDetector nor a button can
		// change slots during the one-second pause.
		check_detect = false;
		go_buttons_wrapper.SetActive(false);

		player1.Show(false);
		player2.Show(false);

		yield return new WaitForSeconds(1f);
		// Only from here can IsComplete return true, so the following Click_NextStep takes its
		// RegisterDistrict branch.
		register_process_complete = true;
		Click_NextStep();
	}

	/// <summary>
	/// Registers one human player. When the player's step is None or Finish, Click_NextStep calls
	/// SetNextStep(null), which advances the player and starts detection for the resulting step.
	/// The coroutine then polls once per frame until the last step or Click_FinishAllStep marks the
	/// player finished, and passes all six slots with their use_in_inventory flags to
	/// BattleManager.
	/// </summary>
	IEnumerator CoRegisterCardForPlayer(UIRegisterCardPlayer player)
	{
		ClearScrollbar();
		playerCurrent = player;
		// Lets the player widget call back into this panel when the user cancels a step.
		playerCurrent.CancelCardProcess = CancelCardProcess;

		Click_NextStep();

		check_detect = true;

		go_button_openmycard.GetComponent<BoxCollider>().enabled = true;
		go_button_openmycard.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);

		while (playerCurrent.IsFinishRegister == false)
		{
			yield return new WaitForEndOfFrame();
		}
		
		BattleManager.Instance.AddPlayer (
			playerCurrent.SummonerKey, 
			playerCurrent.igras_key, 
			playerCurrent.igras_use_in_inventory,
			new CardInfo(playerCurrent.slot_card_type[0],playerCurrent.slot_key[0],playerCurrent.use_in_inventory[0]),
			new CardInfo(playerCurrent.slot_card_type[1],playerCurrent.slot_key[1],playerCurrent.use_in_inventory[1]),
			new CardInfo(playerCurrent.slot_card_type[2],playerCurrent.slot_key[2],playerCurrent.use_in_inventory[2]),
			new CardInfo(playerCurrent.slot_card_type[3],playerCurrent.slot_key[3],playerCurrent.use_in_inventory[3]),
			new CardInfo(playerCurrent.slot_card_type[4],playerCurrent.slot_key[4],playerCurrent.use_in_inventory[4]),
			new CardInfo(playerCurrent.slot_card_type[5],playerCurrent.slot_key[5],playerCurrent.use_in_inventory[5])
			);
	}

	/// <summary>
	/// Polls the shared detector every half second. SetNextStep restarts it by name at each Igras,
	/// Item or skill step, so only one loop runs. A detected card advances the step only when its
	/// type fits: an Igras card at the Igras step, an Item card at the Item step, and a Skill card
	/// at SkillCard1–5 unless its key already sits in another skill slot.
	/// </summary>
	IEnumerator CoCardDetector()
	{
		while (true)
		{
			ImgTargetInfo cardInfo = null;
			bool button_enable = false;
			if (check_detect)
			{
				// Unity's overloaded bool test on DetectedCard also treats a destroyed object as
				// absent.
				cardInfo = imgTargetDetector.DetectedCard ? imgTargetDetector.DetectedCard.GetComponent<ImgTargetInfo>() : null;

				if (cardInfo != null)
				{
					if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Igras)
					{
						if (cardInfo.CardType == GlobalDefines.eImageTargetType.Igras)
						{
							Click_NextStep();
						}
					}
					else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item)
					{
						if (cardInfo.CardType == GlobalDefines.eImageTargetType.Item)
						{
							Click_NextStep();
						}
					}
					else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
					{
						if (cardInfo.CardType == GlobalDefines.eImageTargetType.Skill)
						{
							if (!IsAlreadyRegisteredCard(cardInfo.TableKey))
							{
								// Click_NextStep rereads DetectedCard itself, so the stored card
								// is the one reported at that moment. Example: at SkillCard3 with
								// skill slots holding 12 and 15, a detected skill 12 is ignored
								// while skill 20 goes into slot 3.
								Click_NextStep();
							}
						}
					}
				}
				else
				{
					button_enable = false;
				}
				

			}
			else
			{
				// With detection off no card is read on this pass, and the notice label is
				// cleared.
				button_enable = true;
			}

			if (button_enable)
			{
				label_notice.text = string.Empty;
				if (cardInfo != null)
				{
					label_details.gameObject.SetActive (true);

					if (Table_Igras.Data.GetItem(cardInfo.TableKey) != null)
					{
					}
					// For the two random-skill battle types this submit path is skipped; otherwise
					// a card differing from last_image_target is remembered, submitted, and
					// followed by an extra one-second wait.
					if (GamePlayer.Instance.player_battle_type != GlobalDefines.eBattleType.RandomSkill_Single && GamePlayer.Instance.player_battle_type != GlobalDefines.eBattleType.RandomSkill_WithFriend)
					{
						if (cardInfo != null && !last_image_target.IsEqual(cardInfo))
						{
							last_image_target.CopyFrom(cardInfo);
							Click_NextStep();
							yield return new WaitForSeconds(1f);
						}
					}
				}
			}
			else
			{
				// Reached on every pass while detection is active, so the details label stays
				// hidden during the card steps.
				label_details.gameObject.SetActive (false);
			}
			
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Unsubscribes so the detector's event no longer calls into this panel, and stops the
	/// detection and registration coroutines.
	/// </summary>
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		imgTargetDetector.eventClearDetected -= ClearDetected;
		StopAllCoroutines ();
	}
	void ClearDetected()
	{
		last_image_target.Init();
	}
	
	
	void Update ()
	{
	}

	/// <summary>
	/// True only after Start has finished its sequence and both players report their registration
	/// finished.
	/// </summary>
	public bool IsComplete()
	{
		if (register_process_complete == true && player1.IsFinishRegister == true && player2.IsFinishRegister == true)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Sets which buttons show for a step: the open-my-card button is usable for Igras, Item and
	/// skill steps and disabled for None and Finish, the no-item button shows only at Item, and
	/// finish-all appears from SkillCard2 onward, so at least one skill step must pass before the
	/// user can finish early.
	/// </summary>
	void UpdateUIState(GlobalDefines.eRegisterCardStep step = GlobalDefines.eRegisterCardStep.None)
	{
		switch (step)
		{
		case GlobalDefines.eRegisterCardStep.None:
			{
				label_details.gameObject.SetActive (false);
				go_button_no_has_item.SetActive (false);
				go_button_finishallstep.SetActive (false);
				go_button_openmycard.GetComponent<BoxCollider>().enabled = false;
				go_button_openmycard.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			}
			break;
		case GlobalDefines.eRegisterCardStep.Igras:
			{
				label_details.gameObject.SetActive (false);
				go_button_no_has_item.SetActive (false);
				go_button_finishallstep.SetActive (false);
				go_button_openmycard.GetComponent<BoxCollider>().enabled = true;
				go_button_openmycard.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
			}
			break;
		case GlobalDefines.eRegisterCardStep.Item:
			{
				label_details.gameObject.SetActive (false);
				go_button_no_has_item.SetActive (true);
				go_button_finishallstep.SetActive (false);
				go_button_openmycard.GetComponent<BoxCollider>().enabled = true;
				go_button_openmycard.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
			}
			break;
		case GlobalDefines.eRegisterCardStep.SkillCard1:
		case GlobalDefines.eRegisterCardStep.SkillCard2:
		case GlobalDefines.eRegisterCardStep.SkillCard3:
		case GlobalDefines.eRegisterCardStep.SkillCard4:
		case GlobalDefines.eRegisterCardStep.SkillCard5:
			{
				go_button_no_has_item.SetActive (false);
				go_button_finishallstep.SetActive (false);
				go_button_openmycard.GetComponent<BoxCollider>().enabled = true;
				go_button_openmycard.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);

				// Reads playerCurrent.CurrentStep rather than step; SetNextStep passes the current
				// step, so the two agree there.
				if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
				{
					go_button_finishallstep.SetActive (true);
				}
			}
			break;
		case GlobalDefines.eRegisterCardStep.Finish:
			{
				go_button_openmycard.GetComponent<BoxCollider>().enabled = false;
				go_button_openmycard.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, false);
				
				go_button_no_has_item.SetActive (false);
				go_button_finishallstep.SetActive (false);
			}
			break;
		};
	}
	
	/// <summary>
	/// Central step transition. It clears the inventory selection, lets the player widget take
	/// cardinfo (null when a slot is skipped or a step cancelled) and move on, then mirrors the new
	/// step in the buttons, check_detect, the prompt and the detector filter. Skill detection is
	/// filtered by igras_key, so the Igras step has to be done before the skill steps.
	/// </summary>
	void SetNextStep(CardInfo cardinfo)
	{
		// Must run before the player advances, so a selected_item from the previous step is not
		// reused by the next Click_NextStep.
		ClearScrollbar();

		playerCurrent.SetNextStep(cardinfo);

		UpdateUIState(playerCurrent.CurrentStep);

		if (playerCurrent.IsFinishRegister == false)
		{
			string desc = playerCurrent.GetCurrentStepDesc();
			string button_string = playerCurrent.GetCurrentStepButtonString();
	
			label_notice.text = string.Empty;

			if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.None || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Finish)
				check_detect = false;
			else
				check_detect = true;

			if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Igras)
			{

				ShowDesc (desc);

				imgTargetDetector.StartDetect(GlobalDefines.eImageTargetType.Igras, 0);

				// A coroutine started by name can be stopped only by name; stopping first keeps a
				// single detection loop running.
				StopCoroutine("CoCardDetector");
				StartCoroutine("CoCardDetector");
			}
			else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
			{
				// Item and skill prompts start their tweens after one second, while the Igras
				// prompt plays at once.
				ShowDesc (desc, 1f);

				if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item)
				{
					imgTargetDetector.StartDetect(GlobalDefines.eImageTargetType.Item, 0);

					StopCoroutine("CoCardDetector");
					StartCoroutine("CoCardDetector");
				}
				else
				{
					imgTargetDetector.StartDetect(GlobalDefines.eImageTargetType.Skill, playerCurrent.igras_key);

					StopCoroutine("CoCardDetector");
					StartCoroutine("CoCardDetector");
				}
			}
		}
	}

	/// <summary>
	/// Asks for confirmation; only the yes callback stops detection and loads Scene_Lobby, and no
	/// leaves the screen unchanged.
	/// </summary>
	public void Click_Cancel()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);

		ShowMessage("배틀을 취소하고 메인 메뉴 화면으로 이동할까요?", Panel_MessageDialog.MessageType.YESNO,
		            ()=>{

						GameManagerContainer.Instance.ImgTargetDetector.StopDetect();
						Application.LoadLevel("Scene_Lobby");
					}, null);
	}

	/// <summary>
	/// Skips the current slot by storing null: Item clears slot 0, SkillCard1–5 clear slots 1–5,
	/// and at any other step no slot changes before the step advances.
	/// </summary>
	public void Click_NextStep_NoItem()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);

		go_button_no_has_item.SetActive (false);

		if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item)
		{
			playerCurrent.SetSlot(0, null);
		}
		else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1)
		{
			playerCurrent.SetSlot(1, null);
		}
		else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2)
		{
			playerCurrent.SetSlot(2, null);
		}
		else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3)
		{
			playerCurrent.SetSlot(3, null);
		}
		else if(playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4)
		{
			playerCurrent.SetSlot(4, null);
		}
		else if(playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
		{
			playerCurrent.SetSlot(5, null);
		}

		SetNextStep(null);
	}


	/// <summary>
	/// Slot 0 holds the item, so it is dropped from a copy of slot_key and only skill slots are
	/// searched; outside skill steps the result is false. Example: slot_key {7, 12, 15, …} gives
	/// false for key 7 and true for key 12.
	/// </summary>
	bool IsAlreadyRegisteredCard(int key)
	{
		if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
		{
			List<int> temp = new List<int>(playerCurrent.slot_key);

			temp.RemoveAt(0);

			return temp.Contains(key);
		}
		return false;
	}

	/// <summary>
	/// Shared entry for the button, the detector loop and inventory picks. When everything is
	/// complete it calls RegisterDistrict. Otherwise it only advances at None or Finish, and at a
	/// card step stores the inventory pick (if selected_item is set) or the detected card, Item
	/// into slot 0 and SkillCard1–5 into slots 1–5. With no pick and nothing detected it returns
	/// without advancing.
	/// </summary>
	public void Click_NextStep()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);

		if (IsComplete())
		{
			go_buttons_wrapper.SetActive(false);
			BattleManager.Instance.RegisterDistrict();
		}
		else if (playerCurrent.IsFinishRegister == false)
		{
			Debug.Log("playerCurrent.CurrentStep " + playerCurrent.CurrentStep);

			if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.None || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Finish)
			{
				SetNextStep(null);
			}
			else
			{
				if (selected_item == null)
				{

					ImgTargetInfo cardInfo = imgTargetDetector.DetectedCard ? imgTargetDetector.DetectedCard.GetComponent<ImgTargetInfo>() : null;

					if (cardInfo == null)
						return;


					if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Igras)
					{
						GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);
						playerCurrent.SetIgras(cardInfo.ToCardInfo());
					
						SetNextStep(cardInfo.ToCardInfo());
					}
					else
					{
						if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item)
						{
							playerCurrent.SetSlot(0, cardInfo.ToCardInfo());
						}
						else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1)
						{
							playerCurrent.SetSlot(1, cardInfo.ToCardInfo());
						}
						else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2)
						{
							playerCurrent.SetSlot(2, cardInfo.ToCardInfo());
						}
						else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3)
						{
							playerCurrent.SetSlot(3, cardInfo.ToCardInfo());
						}
						else if(playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4)
						{
							playerCurrent.SetSlot(4, cardInfo.ToCardInfo());
						}
						else if(playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
						{
							playerCurrent.SetSlot(5, cardInfo.ToCardInfo());
						}
						SetNextStep(cardInfo.ToCardInfo());
					
						GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);
					}
				}
				else
				{
					// The key is read from the row type named by selected_item_type, and any type
					// other than Igras or Item is read as a skill row. The final true marks the
					// card as taken from inventory, which CoRegisterCardForPlayer forwards to
					// AddPlayer.
					CardInfo cardInfo = new CardInfo(
						selected_item_type, 
						selected_item_type == GlobalDefines.eImageTargetType.Igras ? ((Table_Igras.Data.Values)selected_item)._key : 
						selected_item_type == GlobalDefines.eImageTargetType.Item ? ((Table_Item.Data.Values)selected_item)._key : 
						((Table_Skill.Data.Values)selected_item)._key,
						true
						);

					if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Igras)
					{
						GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);

						playerCurrent.SetIgras(cardInfo);

						SetNextStep(cardInfo);
					}
					else
					{
						if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item)
						{
							playerCurrent.SetSlot(0, cardInfo);
						}
						else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1)
						{
							playerCurrent.SetSlot(1, cardInfo);
						}
						else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2)
						{
							playerCurrent.SetSlot(2, cardInfo);
						}
						else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3)
						{
							playerCurrent.SetSlot(3, cardInfo);
						}
						else if(playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4)
						{
							playerCurrent.SetSlot(4, cardInfo);
						}
						else if(playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
						{
							playerCurrent.SetSlot(5, cardInfo);
						}
						SetNextStep(cardInfo);
					}
				}
			}
		}
		
	}
	/// <summary>
	/// Called by the player widget; at the Igras, Item, skill or Finish step it steps the player
	/// back with SetCancelStep, then SetNextStep(null) refreshes the buttons, prompt and detector
	/// for the step the widget now reports.
	/// </summary>
	void CancelCardProcess()
	{
		if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Igras || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Finish)
		{
			playerCurrent.SetCancelStep();
			SetNextStep(null);
		}
	}

	/// <summary>
	/// Restarts each UITweener on the label from its beginning with the given delay, so a new
	/// prompt replays its animation even if the previous one was mid-play. With moveY_animation the
	/// label also scales up from zero over half a second and, after two seconds, bounces up 300
	/// local units.
	/// </summary>
	void ShowDesc(string text, float delay = 0, bool moveY_animation = false)
	{
		label_desc.gameObject.SetActive(true);
		label_desc.text = text;

		UITweener[] comps = label_desc.GetComponents<UITweener> ();

		foreach (UITweener comp in comps)
		{
			comp.ResetToBeginning ();
			comp.delay = delay;
			comp.PlayForward();
		}
		
		if (moveY_animation)
		{
			label_desc.transform.localScale = Vector3.zero;
			label_desc.transform.localPosition = Vector3.zero;
			LeanTween.scale (label_desc.gameObject, Vector3.one, 0.5f).setEase (LeanTweenType.easeOutBounce);
			LeanTween.moveLocalY (label_desc.gameObject, 300, 0.5f).setDelay (2).setEase (LeanTweenType.easeOutBounce);
		}
	}

	void HideDesc()
	{
		label_desc.gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the inventory list that fits the current step, falling back to the Igras list at None
	/// or Finish.
	/// </summary>
	public void Click_OpenMyCardWrapper()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);

		if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Igras)
		{
			ShowMyIgrasCards();
		}
		else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item)
		{
			ShowMyItemCards();
		}
		else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
		{
			ShowMySkillCards();
		}
		else
		{
			ShowMyIgrasCards();
		}
	}

	public void Click_CloseMyCardWrapper()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);

		ShowMyCards(false);
	}

	void ShowMyCards(bool show)
	{
		wrapper_openmycard.SetActive(show);
	}
	
	/// <summary>
	/// Empties the inventory list, drops any highlighted or confirmed pick, disables the confirm
	/// button and hides the list wrappers.
	/// </summary>
	void ClearScrollbar()
	{
		selected_UISingleBattleCardItem = null;
		selected_item = null;
		button_select_item_in_inventory.GetComponent<BoxCollider>().enabled = false;
		button_select_item_in_inventory.SetState(UIButtonColor.State.Disabled, true);
		// go_selected may be parented to a card item; moving it back to the scroll view first
		// keeps it from being destroyed together with the items.
		go_selected.transform.SetParent(scrollview.transform);
		go_selected.SetActive(false);
		foreach (Transform trans in grid.transform)
		{
			Destroy(trans.gameObject);	
		}
		// Destroy takes effect only at the end of the frame, so the children are detached now to
		// let Reposition lay out an empty grid.
		grid.transform.DetachChildren();
		grid.Reposition();
		scrollview.ResetPosition();
		ShowMyCards(false);
		go_wrapper_scrollmenu.SetActive(false);
	}
	

	/// <summary>
	/// Run through Invoke one fixed timestep after a list is filled; it lays out the grid, resets
	/// scrolling and replays the scroll view's alpha fade from the start.
	/// </summary>
	void ResetPosition()
	{
		grid.Reposition();
		scrollview.ResetPosition();
		TweenAlpha anim = scrollview.GetComponent<TweenAlpha>();
		anim.enabled = true;
		anim.ResetToBeginning();
		anim.PlayForward();
	}
	/// <summary>
	/// Confirms the highlighted inventory card through the handler for the current step; with
	/// nothing highlighted each handler returns without effect.
	/// </summary>
	public void Click_Selecte_MyCard()
	{
		if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Igras)
		{
			eventClickIgrasCard(selected_UISingleBattleCardItem);
		}
		else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item)
		{
			eventClickItemCard(selected_UISingleBattleCardItem);
		}
		else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4 || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
		{
			eventClickSkillCard(selected_UISingleBattleCardItem);
		}
	}

	/// <summary>
	/// First tap on a card: enables the confirm button and moves the highlight onto it, without
	/// registering anything yet.
	/// </summary>
	void eventClickCardInInventory(UISingleBattleCardItem item)
	{
		button_select_item_in_inventory.GetComponent<BoxCollider>().enabled = true;
		button_select_item_in_inventory.SetState(UIButtonColor.State.Normal, true);
		selected_UISingleBattleCardItem = item;
		go_selected.SetActive(true);
		go_selected.transform.SetParent(item.gameObject.transform);
		go_selected.transform.localPosition = Vector3.zero;
	}
	/// <summary>
	/// Lists skill cards usable by the chosen Igras. A skill qualifies when one of the Igras's
	/// skills consumes a card whose id equals the skill's key, or when the skill's owner is the
	/// Igras. It is then skipped if the user holds it neither as a default card nor with a positive
	/// count or remaining time, if it already fills a skill slot, or if a card with the same
	/// consume id is already listed.
	/// </summary>
	void ShowMySkillCards()
	{
		sprite_inventory_title.spriteName = "Inventory_Pop_Txt_Skill";
		ClearScrollbar();
		ShowMyCards(true);
		
		List<int> added_cards = new List<int>();
		
		Table_Igras.Data.Values current_igras = Table_Igras.Data.GetItem(playerCurrent.igras_key);
		Table_Skill.Data.Values[] list = GamePlayer.Instance.ConvertSkillCards();
		foreach (Table_Skill.Data.Values skill in list)
		{
			bool has_skill = false;
			foreach (int key in current_igras._skills)
			{
				if (Table_Skill.Data.GetItem(key)._consume_card_id == skill._key)
				{
					has_skill = true;
					break;
				}
			}

			if (has_skill || skill._owner == playerCurrent.igras_key)
			{
				TBUserSkillCards data = GamePlayer.Instance.GetSkillCard(skill._consume_card_id);
				if (data.is_default_card == false && data.card_count <= 0 && data.remain_time <= 0)
					continue;

				if (IsAlreadyRegisteredCard(skill._consume_card_id))
					continue;
				
				if (added_cards.Contains(skill._consume_card_id))
					continue;
				
				added_cards.Add(skill._consume_card_id);
				
				GameObject item = NGUITools.AddChild(grid.gameObject, PrefabLoader.GetPrefab("UISingleBattleCardItem"));
				grid.AddChild(item.transform);

				// Grade 5 gets the SSR frame, 4 the SR frame and any other grade R; tapping the
				// card only highlights it.
				item.GetComponent<UISingleBattleCardItem>().SetCard(
					card_data: skill,
					card_name: TableManager.GetString(skill._name),
					card_count: GamePlayer.Instance.GetSkillCardCount(skill._consume_card_id).ToString(),
					card_timelimit: GamePlayer.Instance.GetSkillCard(skill._consume_card_id).remain_time_string,
					card_texture: GameManagerContainer.Instance.ResourceManager.LoadIgrasSkillCard(skill._icon),
					card_frame_type: skill._grade == 5 ? GlobalDefines.eCardFrameType.SSR : skill._grade == 4 ? GlobalDefines.eCardFrameType.SR : GlobalDefines.eCardFrameType.R,
					eventClick: (UISingleBattleCardItem item2) => {
						eventClickCardInInventory(item2);
					}
				    );
			}
		}
		
		// An empty grid shows the no-card alert instead of a blank list.
		if (grid.GetChildList().Count == 0)
		{
			go_Label_Alert_HasNoCard.SetActive(true);
		}
		else
		{
			go_Label_Alert_HasNoCard.SetActive(false);
		}
		
		scrollview.gameObject.SetActive(true);
		// Positioning is deferred by one fixed timestep instead of running inside this call, after
		// the new children were added.
		Invoke("ResetPosition", Time.fixedDeltaTime);
		go_selected.SetActive(false);
		go_wrapper_scrollmenu.SetActive(true);
	}
	/// <summary>
	/// Lists each item card the user holds as a default card or with a positive count or remaining
	/// time; unlike the skill list there is no Igras filter or duplicate check.
	/// </summary>
	void ShowMyItemCards()
	{
		sprite_inventory_title.spriteName = "Inventory_Pop_Txt_Item";
		ClearScrollbar();
		ShowMyCards(true);
		
		Table_Item.Data.Values[] list = GamePlayer.Instance.ConvertItemCards();
		
		foreach (Table_Item.Data.Values item in list)
		{
			TBUserItemCards data = GamePlayer.Instance.GetItemCard(item._key);
			if (data.is_default_card == false && data.card_count <= 0 && data.remain_time <= 0)
				continue;

			GameObject go = NGUITools.AddChild(grid.gameObject, PrefabLoader.GetPrefab("UISingleBattleCardItem"));
			grid.AddChild(go.transform);

			go.GetComponent<UISingleBattleCardItem>().SetCard(
				card_data: item,
				card_name: TableManager.GetString(item._name),
				card_count: GamePlayer.Instance.GetItemCardCount(item._key).ToString(),
				card_timelimit: GamePlayer.Instance.GetItemCard(item._key).remain_time_string,
				card_texture: GameManagerContainer.Instance.ResourceManager.LoadItemCard(item._icon),
				card_frame_type: item._grade == 5 ? GlobalDefines.eCardFrameType.SSR : item._grade == 4 ? GlobalDefines.eCardFrameType.SR : GlobalDefines.eCardFrameType.R,
				eventClick: (UISingleBattleCardItem item2) => {
					eventClickCardInInventory(item2);
				}
				);
		}
		
		if (grid.GetChildList().Count == 0)
		{
			go_Label_Alert_HasNoCard.SetActive(true);
		}
		else
		{
			go_Label_Alert_HasNoCard.SetActive(false);
		}
		
		scrollview.gameObject.SetActive(true);
		Invoke("ResetPosition", Time.fixedDeltaTime);
		go_selected.SetActive(false);
		go_wrapper_scrollmenu.SetActive(true);
	}
	/// <summary>
	/// Lists held Igras cards with the same ownership test. When the card keyed 1001 is in the list
	/// and held with a positive count or remaining time, the card keyed 1050 is left out; keys 1002
	/// and 1051 are paired the same way.
	/// </summary>
	void ShowMyIgrasCards()
	{
		sprite_inventory_title.spriteName = "Inventory_Pop_Txt_Igras";
		ClearScrollbar();
		ShowMyCards(true);
		
		Table_Igras.Data.Values[] list = GamePlayer.Instance.ConvertCharacterCards();
		
		List<int> except_igras_key = new List<int>();
		
		Table_Igras.Data.Values igras1 = TableUtils.FindIgrasByKey(list, 1001);
		Table_Igras.Data.Values igras1_mix = TableUtils.FindIgrasByKey(list, 1050);
		
		if (igras1 != null)
		{
			if (GamePlayer.Instance.GetIgrasCardCount(igras1._key) > 0 || GamePlayer.Instance.GetIgrasCard(igras1._key).remain_time > 0)
			{
				if (igras1_mix != null)
				{
					except_igras_key.Add(igras1_mix._key);
				}
			}
		}
		
		Table_Igras.Data.Values igras2 = TableUtils.FindIgrasByKey(list, 1002);
		Table_Igras.Data.Values igras2_mix = TableUtils.FindIgrasByKey(list, 1051);
		
		if (igras2 != null)
		{
			if (GamePlayer.Instance.GetIgrasCardCount(igras2._key) > 0 || GamePlayer.Instance.GetIgrasCard(igras2._key).remain_time > 0)
			{
				if (igras2_mix != null)
				{
					except_igras_key.Add(igras2_mix._key);
				}
			}
		}

		foreach (Table_Igras.Data.Values item in list)
		{
			TBUserIgrasCards data = GamePlayer.Instance.GetIgrasCard(item._key);
			if (data.is_default_card == false && data.card_count <= 0 && data.remain_time <= 0)
				continue;

			if (except_igras_key.Contains(item._key))
				continue;
			
			GameObject go = NGUITools.AddChild(grid.gameObject, PrefabLoader.GetPrefab("UISingleBattleCardItem"));
			grid.AddChild(go.transform);

			go.GetComponent<UISingleBattleCardItem>().SetCard(
				card_data: item,
				card_name: TableManager.GetString(item._name),
				card_count: GamePlayer.Instance.GetIgrasCardCount(item._key).ToString(),
				card_timelimit: GamePlayer.Instance.GetIgrasCard(item._key).remain_time_string,
				card_texture: GameManagerContainer.Instance.ResourceManager.LoadIgrasBible(item._icon.ToString()),
				card_frame_type: item._grade == 5 ? GlobalDefines.eCardFrameType.SSR : item._grade == 4 ? GlobalDefines.eCardFrameType.SR : GlobalDefines.eCardFrameType.R,
				eventClick: (UISingleBattleCardItem item2) => {
					eventClickCardInInventory(item2);
				}
				);
		}
		
		if (grid.GetChildList().Count == 0)
		{
			go_Label_Alert_HasNoCard.SetActive(true);
		}
		else
		{
			go_Label_Alert_HasNoCard.SetActive(false);
		}
		scrollview.gameObject.SetActive(true);
		Invoke("ResetPosition", Time.fixedDeltaTime);
		go_selected.SetActive(false);
	}
	
	/// <summary>
	/// Records the pick for Click_NextStep and moves the highlight: the previous parent's scale
	/// returns to one, the new card is enlarged by 1.07, and Click_NextStep then stores it in the
	/// current step's slot.
	/// </summary>
	void eventClickItemCard(UISingleBattleCardItem item)
	{
		if (item == null)
			return;

		selected_item_type = GlobalDefines.eImageTargetType.Item;
		selected_item = item.GetCardObject();
		go_selected.transform.parent.localScale = Vector3.one;
		go_selected.SetActive(true);
		go_selected.transform.SetParent(item.transform);
		go_selected.transform.localPosition = Vector3.zero;
		go_selected.transform.parent.localScale = Vector3.one * 1.07f;

		Click_NextStep();	
	}
	
	/// <summary>
	/// Same as eventClickItemCard, tagging the pick as a skill row so Click_NextStep casts it to
	/// Table_Skill.
	/// </summary>
	void eventClickSkillCard(UISingleBattleCardItem  item)
	{
		if (item == null)
			return;
		selected_item_type = GlobalDefines.eImageTargetType.Skill;
		selected_item = item.GetCardObject();
		go_selected.transform.parent.localScale = Vector3.one;
		go_selected.SetActive(true);
		go_selected.transform.SetParent(item.transform);
		go_selected.transform.localPosition = Vector3.zero;
		go_selected.transform.parent.localScale = Vector3.one * 1.07f;
		
		Click_NextStep();	
	}
	
	/// <summary>
	/// Same as eventClickItemCard, tagging the pick as an Igras row so Click_NextStep calls
	/// SetIgras with it.
	/// </summary>
	void eventClickIgrasCard(UISingleBattleCardItem item)
	{
		if (item == null)
			return;

		selected_item_type = GlobalDefines.eImageTargetType.Igras;
		selected_item = item.GetCardObject();
		go_selected.transform.parent.localScale = Vector3.one;
		go_selected.SetActive(true);
		go_selected.transform.SetParent(item.transform);
		go_selected.transform.localPosition = Vector3.zero;
		go_selected.transform.parent.localScale = Vector3.one * 1.07f;

		Click_NextStep();	
	}
	
	/// <summary>
	/// Opens the item list directly, whatever the current step.
	/// </summary>
	public void Click_ShowItems()
	{	
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);
		ShowMyItemCards();
	}
	
	/// <summary>
	/// Opens the skill list directly; it is filtered by the current igras_key.
	/// </summary>
	public void Click_ShowSkills()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);
		ShowMySkillCards();
	}

	/// <summary>
	/// Ends registration early; slots not yet filled keep whatever the player widget holds.
	/// CoRegisterCardForPlayer notices IsFinishRegister on its next frame and submits the player.
	/// </summary>
	public void Click_FinishAllStep()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);

		label_details.gameObject.SetActive (false);
		go_button_no_has_item.SetActive (false);
		go_button_finishallstep.SetActive (false);
		
		playerCurrent.SetFinished();
	}
}
