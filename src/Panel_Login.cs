/*
 * Picks a login path when the panel starts: a signed account logs in again, a stored guest session
 * logs in as a guest, and otherwise both buttons are shown. Automatic logins and button logins
 * both report to LoginSuccess or LoginFailed. On success the letterbox is fetched, and then either
 * the character selection scene or the lobby loads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JiniUtilities;
public class Panel_Login : Panel_Base {	
	[SerializeField]
	private GameObject button_account_login;
	[SerializeField]
	private GameObject button_guest_login;
    public Action eventLogin;
	// Use this for initialization
	void Start () {
        button_account_login.transform.GetChild(0).GetComponent<UISprite>().spriteName = "Main_Login_Google";
        // Both buttons start hidden. They are shown only when no automatic login applies or when a
        // login fails.
        button_account_login.SetActive(false);
		button_guest_login.SetActive(false);
		if(GenericSingleton<GamePlayer>.Instance.IsSigned)
		{
			//자동로그인
			ShowWaitMessage(true);
            GenericSingleton<GamePlayer>.Instance.Login(LoginSuccess, LoginFailed);
		}
		else if(PlayerPrefs.GetInt("PLAYER_IS_GUEST", 0) == 1 && !string.IsNullOrEmpty(PlayerPrefs.GetString("PLAYER_SID", string.Empty)))
		{
			//자동사용자 ID로 로그인
			ShowWaitMessage(true);
			// Guest auto login needs both the guest flag set to 1 and a non-empty stored SID.
			GenericSingleton<GamePlayer>.Instance.GuestLogin(LoginSuccess, LoginFailed);
		}
		else
		{
			//로그인버튼 활성화
			button_account_login.SetActive(true);
			button_guest_login.SetActive(true);
		}
	}
    public void Click_Login()
    {
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);
        ShowWaitMessage(true);
		// The buttons are hidden while a login is pending, so a second login cannot be started.
		button_account_login.SetActive(false);
		button_guest_login.SetActive(false);
        GenericSingleton<GamePlayer>.Instance.Login(LoginSuccess, LoginFailed);
    }
    public void Click_GuestLogin()
    {
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);
        ShowWaitMessage(true);
		button_account_login.SetActive(false);
		button_guest_login.SetActive(false);
		GenericSingleton<GamePlayer>.Instance.GuestLogin(LoginSuccess, LoginFailed);
    }
    private void LoginSuccess()
    {		
		StartCoroutine(CoLoginSuccess());
    }
	private IEnumerator CoLoginSuccess()
	{
		// The letterbox fetch finishes before the wait message closes and the scene changes.
		yield return StartCoroutine(GenericSingleton<GamePlayer>.Instance.GetLetterbox());
		ShowWaitMessage(false);
		// A missing name or a summoner value of 0 or less sends the player to character selection
		// instead of the lobby.
		if(string.IsNullOrEmpty(GenericSingleton<GamePlayer>.Instance.NAME) || GenericSingleton<GamePlayer>.Instance.SUMMONER <= 0)
		{
			Application.LoadLevel("Scene_SelectCharacter");
		}
		else
		{
			Application.LoadLevel("Scene_Lobby");
		}
	}
	private void LoginFailed()
	{
		ShowWaitMessage(false);
		ShowMessage("로그인을 할 수 없습니다.");
		// The buttons come back so the player can try either login again.
		button_account_login.SetActive(true);
		button_guest_login.SetActive(true);
	}
}
