/*
 * Shows a two-player battle result from the two Igras objects handed to SetPlayer, which must run
 * before Start because Start reads both immediately. Start stops the music, plays the result
 * sound, shows the panel, then fills each side's portrait and name. It decides the outcome by
 * comparing Hp, then fills the item and skill cards. It finally schedules a return to the lobby;
 * the buttons leave the scene earlier, two by loading a scene directly and retry through a
 * coroutine.
 */
using UnityEngine;
using CYVATIX;
using CYVATIX.TBL;
using GlobalDefines;
using JiniUtilities;

public class Panel_FriendBattleResult : Panel_Base {

	[SerializeField]
	UITexture texture_igras_player1;
	[SerializeField]
	UILabel label_name_player1;
	[SerializeField]
	UITexture texture_item_player1;
	[SerializeField]
	UILabel label_item_player1;

	[SerializeField]
	UITexture texture_igras_player2;
	[SerializeField]
	UILabel label_name_player2;
	[SerializeField]
	UITexture texture_item_player2;
	[SerializeField]
	UILabel label_item_player2;

	[SerializeField]
	UIFriendBattleResultItem[] player1_results;
	[SerializeField]
	UIFriendBattleResultItem[] player2_results;

	[SerializeField]
	UISprite[] sprite_results;//win and lose

	[SerializeField]
	UISprite[] sprite_win_effect;

	[SerializeField]
	UISprite sprite_draw;

	/// <summary>
	/// Null until SetPlayer runs; index 0 of every paired array below belongs to player1 and index
	/// 1 to player2.
	/// </summary>
	Igras player1;
	Igras player2;

	void Awake()
	{
		// Hidden by default so that only the both-defeated branch in Start reveals it.
		sprite_draw.enabled = false;
	}

	// Use this for initialization
	void Start () 
	{
		// Music is stopped first so the result sound plays on its own.
		GameSoundManager.Instance.StopMusic();

		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.battle_result);

		Show (true);

		//set igrs image
		texture_igras_player1.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasFull(player1.TableInfo._icon);
		texture_igras_player2.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasFull(player2.TableInfo._icon);
		
		//set name
		label_name_player1.text = TableManager.GetString(player1.TableInfo._name);
		label_name_player2.text = TableManager.GetString(player2.TableInfo._name);


		// Both at or below zero counts as a draw: the win and lose titles and both win effects are
		// hidden and only the draw sprite shows.
		if(player1.Hp <= 0 && player2.Hp <= 0)
		{
			sprite_results[0].spriteName = "Result_Defeat_Title";
			sprite_results[1].spriteName = "Result_Defeat_Title";
			
			sprite_results[0].enabled = false;
			sprite_results[1].enabled = false;
			
			sprite_draw.enabled = true;			sprite_win_effect[0].enabled = false;
			sprite_win_effect[1].enabled = false;
		}
		// Higher Hp wins, e.g. 12 against 4 gives player1 the win title and effect. Equal positive
		// Hp, e.g. 5 and 5, matches neither branch, so the sprites keep their scene settings.
		else if(player1.Hp > player2.Hp)
		{

			sprite_results[0].spriteName = "Result_Win_Title";
			sprite_results[1].spriteName = "Result_Defeat_Title";

			sprite_win_effect[0].enabled = true;
			sprite_win_effect[1].enabled = false;
		}
		else if(player1.Hp < player2.Hp)
		{
			sprite_results[0].spriteName = "Result_Defeat_Title";
			sprite_results[1].spriteName = "Result_Win_Title";

			sprite_win_effect[0].enabled = false;
			sprite_win_effect[1].enabled = true;
		}		if(player1.cardInfos[0]._cardType == GlobalDefines.eImageTargetType.Item )		{			CYVATIX.TBL.Table_Item.Data.Values itemInfo = CYVATIX.TBL.Table_Item.Data.GetItem(player1.cardInfos[0]._tableKey);			label_item_player1.text = TableManager.GetString(itemInfo._name);			texture_item_player1.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadItemCard(itemInfo._icon);		}		else		{			texture_item_player1.parent.gameObject.SetActive(false);		}		if(player2.cardInfos[0]._cardType == GlobalDefines.eImageTargetType.Item )		{			CYVATIX.TBL.Table_Item.Data.Values itemInfo = CYVATIX.TBL.Table_Item.Data.GetItem(player2.cardInfos[0]._tableKey);			label_item_player2.text = TableManager.GetString(itemInfo._name);			texture_item_player2.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadItemCard(itemInfo._icon);		}		else		{			texture_item_player2.parent.gameObject.SetActive(false);		}
		// Only these battle types list skills. Just above, the first card alone decided whether
		// the item frame stays visible; here every item card overwrites the item texture and
		// label. Skill cards fill result slots in order, and leftover slots up to five are hidden,
		// e.g. three skills fill slots 0 to 2 and hide 3 and 4.
		if(GenericSingleton<GamePlayer>.Instance.player_battle_type == eBattleType.UserSetSkill_Single
			|| GenericSingleton<GamePlayer>.Instance.player_battle_type == eBattleType.UserSetSkill_WithFriend)
		{			int i=0;			foreach(var cardInfo in player1.cardInfos)			{				if(cardInfo._cardType == GlobalDefines.eImageTargetType.Item)				{					CYVATIX.TBL.Table_Item.Data.Values itemInfo = CYVATIX.TBL.Table_Item.Data.GetItem(cardInfo._tableKey);					texture_item_player1.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadItemCard(itemInfo._icon);					label_item_player1.text = TableManager.GetString(itemInfo._name);				}				else if(cardInfo._cardType == GlobalDefines.eImageTargetType.Skill)				{					player1_results[i++].SetSkill(cardInfo);				}			}			for(int j=i;j<5;j++)			{				player1_results[j].gameObject.SetActive(false);			}
			// The counter is reset so player2's skills also start at slot 0.
			i=0;			foreach(var cardInfo in player2.cardInfos)			{				if(cardInfo._cardType == GlobalDefines.eImageTargetType.Item)				{					CYVATIX.TBL.Table_Item.Data.Values itemInfo = CYVATIX.TBL.Table_Item.Data.GetItem(cardInfo._tableKey);					texture_item_player2.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadItemCard(itemInfo._icon);					label_item_player2.text = TableManager.GetString(itemInfo._name);				}				else if(cardInfo._cardType == GlobalDefines.eImageTargetType.Skill)				{					player2_results[i++].SetSkill(cardInfo);				}			}			for(int j=i;j<5;j++)			{				player2_results[j].gameObject.SetActive(false);			}
		}
		// Runs by name after ten seconds; loading another scene first destroys this panel, so the
		// pending call never fires.
		Invoke("Click_GotoLobby", 10);
	}

	public void SetPlayer( Igras player1, Igras player2 )
	{
		this.player1 = player1;
		this.player2 = player2;
	}

	public void Click_GotoLoading()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

		// Loads the scene by name, replacing the current one.
		Application.LoadLevel( "Scene_Loading" );
	}

	public void Click_GotoLobby()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

		Application.LoadLevel( "Scene_Lobby" );
		
	}

	public void Click_Retry()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

		// Unlike the other buttons, this passes the game scene name to the CoShowScene coroutine
		// instead of calling LoadLevel.
		StartCoroutine(CoShowScene("Scene_Game"));
	}
}
