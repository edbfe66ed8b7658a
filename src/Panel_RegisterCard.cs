/*
 * Registers physical cards seen by the image-target detector into the player's storage through the
 * web server. Start polls the detector every 0.1 seconds and calls SaveCard once for each newly
 * detected target. SaveCard routes by card type to one of three request methods that share one
 * flow: show a wait message, send the player's SID and the card id, then on reply hide the wait
 * message and record the returned card on GamePlayer, show an inline label message, or open a
 * dialog. The back and inventory buttons both load the lobby scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using JiniUtilities;
using CYVATIX.TBL;
using static CYVATIX.TBL.Table_Enum;

public class Panel_RegisterCard : Panel_Base
{
	[SerializeField] UILabel label_message;
	[SerializeField] UILabel label_card_count;

	[SerializeField] GameObject go_button_inventory;

	/// <summary>
	/// Target registered last, compared by reference so a card that stays in view is sent only
	/// once; it is reset to null when nothing is detected, so showing the same card again sends it
	/// again.
	/// </summary>
	ImgTargetInfo last_cardInfo = null;
	bool is_card_shown = true;

	void UpdatePlayerCardCount()
	{
		// Refreshed at Start and after each successful registration, from the total GamePlayer
		// reports.
		label_card_count.text = string.Format("{0}", GamePlayer.Instance.GetAllCardsCount());
	}

	/// <summary>
	/// Runs as a coroutine, so the loop keeps polling while the panel's coroutines run, one check
	/// per 0.1 seconds.
	/// </summary>
	IEnumerator Start()
	{
		UpdatePlayerCardCount();

		NGUITools.SetActive(label_message.gameObject, false);

		while(true)
		{
			GameObject DetectedImgTarget = GameManagerContainer.Instance.ImgTargetDetector.DetectedCard;
			// The GameObject and component tests use Unity's bool conversion, so a destroyed
			// target counts as no target.
			ImgTargetInfo cardInfo = DetectedImgTarget ? DetectedImgTarget.GetComponent<ImgTargetInfo>() : null;
			
			if (cardInfo)
			{ 
				if (last_cardInfo != cardInfo)
				{
					last_cardInfo = cardInfo;
					SaveCard(cardInfo.CardType, cardInfo.TableKey);
				}
			}
			else
			{
				last_cardInfo = null;
				NGUITools.SetActive(label_message.gameObject, false);
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	public void Click_Back()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
		Application.LoadLevel("Scene_Lobby");
	}

	public void Click_OpenInventory()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
		// Unlike Click_Back, writes a PlayerPrefs string before the load, so the value survives
		// the scene change.
		PlayerPrefs.SetString("AUTO_OPEN_LOBBYMENU", "INVENTORY");
		Application.LoadLevel("Scene_Lobby");
	}

	/// <summary>
	/// Map cards and any unlisted type send no request and play no sound; for the other types the
	/// sound plays right after the request is sent, before any reply.
	/// </summary>
	public void SaveCard(GlobalDefines.eImageTargetType cardType,int card_id, int count = 1)
	{
		switch (cardType)
		{
			case GlobalDefines.eImageTargetType.Igras :
				SaveCard_Igras(card_id, count);
				GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_registration);
				break;

			case GlobalDefines.eImageTargetType.Item :
				SaveCard_Item(card_id, count);
				GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_registration);
				break;

			case GlobalDefines.eImageTargetType.Skill :
				SaveCard_Skill(card_id, count);
				GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_registration);
				break;

			case GlobalDefines.eImageTargetType.Map :
			break;
		}
	}

	void SetMessage(string text)
	{
		NGUITools.SetActive(label_message.gameObject, true);
		label_message.text = text;
	}

	void SaveCard_Skill(int card_id, int count = 1)
	{
		// Each of the three callbacks below hides this again first, so the wait message comes down
		// on success, web error or disconnect.
		ShowWaitMessage(true);

		WebAgent.Instance.RegisterSkillCard(
		    GamePlayer.Instance.SID, 
			card_id,
			(result)=>
		    {
				ShowWaitMessage(false);
				
				// The reply must hold a "result" dictionary with a numeric "error"; a missing key
				// or a wrong type throws inside this callback.
				var dic = (Dictionary<string, object>)result.ResultDictionary["result"];
				int error = System.Convert.ToInt32(dic["error"]);
				
				switch(error)
				{
					case 0 :

							int n_card_id = System.Convert.ToInt32(dic["card_id"]);
					  		int card_count = System.Convert.ToInt32(dic["card_count"]);
							DateTime timelimit = GameUtils.ToDateTime(System.Convert.ToInt32(dic["timelimit"]));
					  		DateTime last_register = GameUtils.ToDateTime(System.Convert.ToInt32(dic["last_register_time"]));

							// The stored card takes the server-returned id, count and time limit,
							// with zeros and false for the other constructor arguments.
							GamePlayer.Instance.SetCard(new TBUserSkillCards(0, 0, n_card_id, card_count, timelimit, false));
							SetMessage("보관함에 등록되었습니다.");

							UpdatePlayerCardCount();
							// Pulses the inventory button: it grows to 1.15 over 0.5 s, then a
							// second tween starting after a 0.5 s delay shrinks it back to 1, one
							// second in all.
							LeanTween.scale(go_button_inventory, Vector3.one * 1.15f, 0.5f);
							LeanTween.scale(go_button_inventory, Vector3.one, 0.5f).setDelay(0.5f);
							break;

					 	case 2 :
							SetMessage("이미 등록된 카드입니다.");
							break;

						// Any code other than 0 or 2 opens an OK dialog with the code appended,
						// e.g. error 5 gives the text followed by "5".
						default :
							ShowMessage("등록중 오류가 발생하였습니다. " + error, Panel_MessageDialog.MessageType.OK);
							break;
				}
						
		    },
		    (error)=>
		    {
				ShowWaitMessage(false);
				ShowMessage("잠시후 다시 시도해주세요.", Panel_MessageDialog.MessageType.OK);
				Debug.LogError(error.WebErrorMessage);			
		    },
		    (isSessionExpire)=>
		    {
				ShowWaitMessage(false);
				if(isSessionExpire)
				{
					WebAgent.Instance.SendSessionOut();
				}
				else
				{
					WebAgent.Instance.SendNetworkDisconnect();
				}
		    }
		);
	}
	
	/// <summary>
	/// Same flow as SaveCard_Skill, but sends RegisterItemCard and stores a TBUserItemCards record.
	/// </summary>
	void SaveCard_Item(int card_id, int count = 1)
	{
		ShowWaitMessage(true);

		WebAgent.Instance.RegisterItemCard(
		    GamePlayer.Instance.SID, 
			card_id,
			(result)=>
		    {
				ShowWaitMessage(false);
				
				var dic = (Dictionary<string, object>)result.ResultDictionary["result"];
				int error = System.Convert.ToInt32(dic["error"]);
				
				switch(error)
				{
					case 0 :

							int n_card_id = System.Convert.ToInt32(dic["card_id"]);
							int card_count = System.Convert.ToInt32(dic["card_count"]);
							DateTime timelimit = GameUtils.ToDateTime(System.Convert.ToInt32(dic["timelimit"]));
							DateTime last_register = GameUtils.ToDateTime(System.Convert.ToInt32(dic["last_register_time"]));
							
							GamePlayer.Instance.SetCard(new TBUserItemCards(0, 0, n_card_id, card_count, timelimit, false));
							SetMessage("보관함에 등록되었습니다.");

							UpdatePlayerCardCount();
							LeanTween.scale(go_button_inventory, Vector3.one * 1.15f, 0.5f);
							LeanTween.scale(go_button_inventory, Vector3.one, 0.5f).setDelay(0.5f);
							break;
						
						case 2 :
							SetMessage("이미 등록된 카드입니다.");
							break;
						
						default :
							ShowMessage("등록중 오류가 발생하였습니다. " + error, Panel_MessageDialog.MessageType.OK);
							break;
				}
				
			},
			(error)=>
			{
				ShowWaitMessage(false);
				ShowMessage("잠시후 다시 시도해주세요.", Panel_MessageDialog.MessageType.OK);
				Debug.LogError(error.WebErrorMessage);
			},
			(isSessionExpire)=>
			{
				ShowWaitMessage(false);
				if(isSessionExpire)
				{
					WebAgent.Instance.SendSessionOut();
				}
				else
				{
					WebAgent.Instance.SendNetworkDisconnect();
				}
			}
		);
	}
	
	/// <summary>
	/// Same flow as SaveCard_Skill with RegisterIgrasCard and TBUserIgrasCards, except the success
	/// parsing is wrapped in a try.
	/// </summary>
	void SaveCard_Igras(int card_id, int count = 1)
	{
		ShowWaitMessage(true);

		WebAgent.Instance.RegisterIgrasCard(
		    GamePlayer.Instance.SID, 
			card_id,
			(result)=>
		    {
				ShowWaitMessage(false);
				
				var dic = (Dictionary<string, object>)result.ResultDictionary["result"];
				int error = System.Convert.ToInt32(dic["error"]);
				
				switch(error)
				{
					case 0 :
						try {
							int n_card_id = System.Convert.ToInt32(dic["card_id"]);
					  		int card_count = System.Convert.ToInt32(dic["card_count"]);
							DateTime timelimit = GameUtils.ToDateTime(System.Convert.ToInt32(dic["timelimit"]));
					  		DateTime last_register = GameUtils.ToDateTime(System.Convert.ToInt32(dic["last_register_time"]));

							GamePlayer.Instance.SetCard(new TBUserIgrasCards(0, 0, n_card_id, card_count, timelimit, false));
							SetMessage("보관함에 등록되었습니다.");

							UpdatePlayerCardCount();
							LeanTween.scale(go_button_inventory, Vector3.one * 1.15f, 0.5f);
							LeanTween.scale(go_button_inventory, Vector3.one, 0.5f).setDelay(0.5f);
						}
						catch (System.ArgumentException ex)
						{
							Debug.LogException(ex);
						}
						break;
						
						case 2 :
							SetMessage("이미 등록된 카드입니다.");
							break;
						
						default :
							ShowMessage("등록중 오류가 발생하였습니다. " + error, Panel_MessageDialog.MessageType.OK);
							break;
				}
				
			},
			(error)=>
			{
				ShowWaitMessage(false);
				ShowMessage("잠시후 다시 시도해주세요.", Panel_MessageDialog.MessageType.OK);
				Debug.LogError(error.WebErrorMessage);
			},
			(isSessionExpire)=>
			{
				ShowWaitMessage(false);
				if(isSessionExpire)
				{
					WebAgent.Instance.SendSessionOut();
				}
				else
				{
					WebAgent.Instance.SendNetworkDisconnect();
				}
			}
		);
	}
}
