/*
 * Runs first-time character creation: the player picks a summoner button, types a name, checks it
 * and then confirms. Clicking a character stores its type and table row and slides the buttons
 * aside to show the info view. Click_Back slides the buttons back to the positions cached in
 * Start. Names are cleaned and checked against the ban table locally before each server call, and
 * Click_Complete needs a passing Click_VerifyName first. Confirming registers the avatar, logs in
 * again and plays a summon effect that ends with a gift card message and the lobby.
 */
using UnityEngine;
using CYVATIX.TBL;
using JiniUtilities;
using System.Text.RegularExpressions;
using System;

public class Panel_SelectCharacter : Panel_Base {
    [SerializeField]
    private GameObject wrapperCharacterInfo;
    [SerializeField]
    private UILabel labelDesc;
    [SerializeField]
    private UIInput inputName;
    [SerializeField]
    private GameObject wrapperSelectChracter;
    [SerializeField]
    private GameObject[] Characters;
    [SerializeField]
    private UITexture texture_background;

    /// <summary>
    /// Start positions of the character buttons, cached so that Click_Back can return them after
    /// ShowCharacterInfo moves them.
    /// </summary>
    private Vector3[] positions;
    /// <summary>
    /// Holds 1 or 2 after a character click and 0 after Click_Back. It is sent to the server as the
    /// avatar type, and minus one it gives the button index.
    /// </summary>
    private int characterType;
	/// <summary>
	/// Table row of the last clicked character. ShowGiftCard1 and ShowGiftCard2 read its Igras
	/// keys.
	/// </summary>
	private Table_Summoner.Data.Values item;
	/// <summary>
	/// Becomes true only after the server accepts a name in Click_VerifyName, and Click_Back clears
	/// it.
	/// </summary>
	private bool verify_name;
	// Use this for initialization
    void Start()
    {
		Debug.Log("JIN.TBL.Table_Summoner.Data count " + CYVATIX.TBL.Table_Summoner.Data._list.Count);
        texture_background.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadTexture("character_select_bg");
        //chracter start position
        positions = new Vector3[Characters.Length];
        for (int i = 0; i < Characters.Length; i++)
        {
            positions[i] = Characters[i].transform.localPosition;
        }
        wrapperCharacterInfo.SetActive(false);
        wrapperSelectChracter.SetActive(true);
    }
    private void ShowCharacterInfo(int character_index)
    {
        wrapperCharacterInfo.SetActive(true);
        UITweener[] tweens = wrapperCharacterInfo.GetComponents<UITweener>();
        foreach (UITweener tween in tweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
        // Buttons right of the chosen one slide off to x 2000 and buttons left of it to x -2000,
        // over one second. Every collider, the chosen one's included, is turned off so that no
        // further character click starts while the info view is open. Example: choosing index 0 of
        // two buttons moves button 1 to the right.
        for (int i = 0; i < Characters.Length; i++)
        {
            if (i != character_index)
            {
                Characters[i].GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
            }
            Characters[i].GetComponent<BoxCollider>().enabled = false;
            if (i > character_index)
            {
                LeanTween.moveLocalX(Characters[i], 2000.0f, 1.0f).setEase(LeanTweenType.easeInOutQuart);
            }
            else if (i < character_index)
            {
                LeanTween.moveLocalX(Characters[i], -2000.0f, 1.0f).setEase(LeanTweenType.easeInOutQuart);
            }
        }
        // The chosen button moves to a fixed local position over the same second.
        LeanTween.moveLocal(Characters[character_index], new Vector3(-306.0f, -11.0f, 0.0f), 1.0f).setEase(LeanTweenType.easeInOutQuart);
    }
    public void Click_Character0()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);
        characterType = 1;
        item = Table_Summoner.Data.GetItem(1);
        if (item == null)
        {
            Debug.LogError("NO ROW");
        }
        else
        {
            labelDesc.text = TableManager.GetString(item._Desc);
        }
        // Type 1 maps to button index 0. The info view still opens when the row is missing, and
        // then the previous description text stays.
        ShowCharacterInfo(characterType - 1);
    }
    public void Click_Character1()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);
        characterType = 2;
        item = Table_Summoner.Data.GetItem(2);
        if (item == null)
        {
            Debug.LogError("NO ROW");
        }
        else
        {
            labelDesc.text = TableManager.GetString(item._Desc);
        }
        ShowCharacterInfo(characterType - 1);
    }
    public void Click_Cancel()
    {
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);
        Application.LoadLevel("Scene_Loading");
    }
    public void Click_Back()
    {
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);
        characterType = 0;
        verify_name = false;
		inputName.value = string.Empty;
        wrapperCharacterInfo.SetActive(false);
        wrapperSelectChracter.SetActive(true);
		for(int i = 0; i < Characters.Length; ++i)
		{
			Characters[i].GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
        	Characters[i].GetComponent<BoxCollider>().enabled = true;
            // Each button gets its Normal state and its collider back, then slides to its cached x
            // position over half a second.
            LeanTween.moveLocalX(Characters[i], positions[i].x, 0.5f).setEase(LeanTweenType.easeInOutQuart);
		}
    }
    public void Click_VerifyName()
    {
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);
		//한글 영문 숫자 만 허용
		inputName.value = inputName.value.Replace(" ", string.Empty);
		// Spaces are removed, then every character other than ASCII letters, digits and Hangul
		// syllables is stripped, and the cleaned value is written back into the input. Example:
		// "Ab c!1" becomes "Abc1".
		inputName.value = Regex.Replace(inputName.value, @"[^a-zA-Z0-9가-힣]",string.Empty, RegexOptions.Singleline);
        if(string.IsNullOrEmpty(inputName.value))
		{
			ShowMessage(TableManager.GetString(127));
			inputName.selectAllTextOnFocus = true;
		}
		else if(inputName.value.Length < 2)
		{
			// A name shorter than two characters after cleaning is cleared and rejected.
			ShowMessage(TableManager.GetString(128));
			inputName.value = string.Empty;
			inputName.selectAllTextOnFocus = true;
		}
		else 
		{
        	// The ban check is a case-insensitive substring test against each ban table entry.
        	// Example: an entry "ab" rejects "xABy" because "xaby" contains "ab".
        	int nCount = CYVATIX.TBL.Table_Ban.Data._list.Count;
			for(int i = 0; i < nCount; i++)
			{
				string lowerName = inputName.value.ToLower();
				if(lowerName.Contains(CYVATIX.TBL.Table_Ban.Data._list[i]._van_name.ToLower()))
				{
					ShowMessage(TableManager.GetString(128));
					inputName.value = string.Empty;
					inputName.selectAllTextOnFocus = true;
					return;
				}				
			}
			ShowWaitMessage(true);
			// The server answers with a result value. A value of 1 accepts the name and sets
			// verify_name, and any other value leaves it false. Network errors show a message, and
			// the third callback sends a session-out or a disconnect depending on whether the
			// session expired.
			MonoSingleton<WebAgent>.Instance.VerifyName(inputName.value, (result) => 
			{
				ShowWaitMessage(false);
				int resultValue = Convert.ToInt32(result.ResultDictionary["result"]);
				if(resultValue == 1)
				{
					ShowMessage(TableManager.GetString(129));
					verify_name = true;
				}
				else
				{
					ShowMessage(TableManager.GetString(130));
					inputName.selectAllTextOnFocus = true;
				}
			},
			(networkError) => 
			{
				ShowWaitMessage(false);
				ShowMessage(TableManager.GetString(131));
				Debug.LogError(networkError.WebErrorMessage);
			},
			(expire) =>
            {
				ShowWaitMessage(false);
                if (expire)
                {
                    MonoSingleton<WebAgent>.Instance.SendSessionOut();
                }
                else
                {
                    MonoSingleton<WebAgent>.Instance.SendNetworkDisconnect();
                }
            });
		}
    }
    public void Click_Complete()
    {
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);
		// Nothing is sent unless the server has accepted a name first.
		if(verify_name == false)
		{
			ShowMessage(TableManager.GetString(132));
			return;
		}
		//이름과 커릭터 소환
		//한글 영문 숫자 만 허용
		inputName.value = inputName.value.Replace(" ", string.Empty);
		// The same cleaning and ban checks as in Click_VerifyName run again, because the input can
		// have been edited after it was verified.
		inputName.value = Regex.Replace(inputName.value, @"[^a-zA-Z0-9가-힣]",string.Empty, RegexOptions.Singleline);
		if(inputName.value.Length < 2)
		{
			ShowMessage(TableManager.GetString(128));
			inputName.value = string.Empty;
			inputName.selectAllTextOnFocus = true;
			return;
		}
		else 
		{
        	int nCount = CYVATIX.TBL.Table_Ban.Data._list.Count;
			for(int i = 0; i < nCount; i++)
			{
				string lowerName = inputName.value.ToLower();
				if(lowerName.Contains(CYVATIX.TBL.Table_Ban.Data._list[i]._van_name.ToLower()))
				{
					ShowMessage(TableManager.GetString(128));
					inputName.value = string.Empty;
					inputName.selectAllTextOnFocus = true;
					return;
				}				
			}
		}
		
		ShowWaitMessage(true);
		// The name is verified once more before ChangePlayerAvatar registers the SID, the
		// character type and the name.
		MonoSingleton<WebAgent>.Instance.VerifyName(inputName.value, (verify_name_result) => 
		{
			ShowWaitMessage(false);
			int resultValue = Convert.ToInt32(verify_name_result.ResultDictionary["result"]);
			if(resultValue == 1)
			{
				//유저 닉네임，서버 등록
	            MonoSingleton<WebAgent>.Instance.ChangePlayerAvatar(GenericSingleton<GamePlayer>.Instance.SID, characterType, inputName.value, (change_name_result) => 
	            {
	                //그라스 서버と싱크로 시킨다
	                if (GenericSingleton<GamePlayer>.Instance.IsSigned)
	                {
	                    // The player logs in again by the same rule as the login panel: account
	                    // login when signed, otherwise guest login when the guest flag and a
	                    // stored SID are present. ShowEffect runs only when that login succeeds,
	                    // and no failure callback is passed.
	                    ShowWaitMessage(true);
	                    GenericSingleton<GamePlayer>.Instance.Login(() =>
	                    {
	                        ShowWaitMessage(false);
	                        ShowEffect();
	                    }, null);
	                }
	                else
	                {
	                    if (PlayerPrefs.GetInt("PLAYER_IS_GUEST", 0) == 1 && !string.IsNullOrEmpty(PlayerPrefs.GetString("PLAYER_SID", string.Empty)))
	                    {
	                        ShowWaitMessage(true);
	                        GenericSingleton<GamePlayer>.Instance.GuestLogin(() =>
	                        {
	                            ShowWaitMessage(false);
	                            ShowEffect();
	                        }, null);
	                    }
	                }
	                // The panel's children are hidden right after the login call is made, so the
	                // summon effect is shown without this panel.
	                NGUITools.SetActiveChildren(this.gameObject, false);
	
	            },
	            (changeError) => 
				{
					ShowMessage(TableManager.GetString(133));
				},
				(expire) =>
	            {
					ShowWaitMessage(false);
	                if (expire)
	                {
	                    MonoSingleton<WebAgent>.Instance.SendSessionOut();
	                }
	                else
	                {
	                    MonoSingleton<WebAgent>.Instance.SendNetworkDisconnect();
	                }
	            });
			}
			else
			{
				ShowMessage(TableManager.GetString(133));
				inputName.selectAllTextOnFocus = true;
			}
		},
		(networkError) => 
		{
			ShowWaitMessage(false);
			ShowMessage(TableManager.GetString(131));
			Debug.LogError(networkError.WebErrorMessage);
		},
		(expire) =>
		{
			ShowWaitMessage(false);
			if (expire)
			{
				MonoSingleton<WebAgent>.Instance.SendSessionOut();
			}
			else
			{
				MonoSingleton<WebAgent>.Instance.SendNetworkDisconnect();
			}
		});
    }

    private void ShowEffect()
    {
        // The row is looked up from the player's SUMMONER value. The starting Igras key chooses
        // between the first and the second Igras of that row, and neither effect plays when the
        // key matches neither.
        CYVATIX.TBL.Table_Summoner.Data.Values item = CYVATIX.TBL.Table_Summoner.Data.GetItem(GenericSingleton<GamePlayer>.Instance.SUMMONER);
        GameSoundManager.Instance.PlayMusic(GameSoundManager.GameMusic.bgm_snd_summon);
        //gacha 연출
        if (GenericSingleton<GamePlayer>.Instance.START_IGRAS_KEY == item._igras1)
        {
            // Invoke calls the method by name after five seconds, so the gift card methods must
            // keep these names.
            Invoke("ShowGiftCard1", 5.0f);
            Instantiate(PrefabLoader.GetPrefab("Effect_Store_gacha0"));
        }
        else if (GenericSingleton<GamePlayer>.Instance.START_IGRAS_KEY == item._igras2)
        {
            Invoke("ShowGiftCard2", 5.0f);
            Instantiate(PrefabLoader.GetPrefab("Effect_Store_gacha1"));
        }
    }
    private void ShowGiftCard1()
    {
        // Reads the row stored by the last character click, not the local row used in ShowEffect.
        // The dialog's OK loads the lobby.
        ShowMessage(string.Format("이그라스 [{0}] 카드 획득!", TableManager.GetString(CYVATIX.TBL.Table_Igras.Data.GetItem(item._igras1)._name)),
            Panel_MessageDialog.MessageType.OK, delegate()
        {
            Application.LoadLevel("Scene_Lobby");
        }, null);
    }
    private void ShowGiftCard2()
    {
        ShowMessage(string.Format("이그라스 [{0}] 카드 획득!", TableManager.GetString(CYVATIX.TBL.Table_Igras.Data.GetItem(item._igras2)._name)),
            Panel_MessageDialog.MessageType.OK, delegate()
        {
            Application.LoadLevel("Scene_Lobby");
        }, null);
    }
}
