/*
 * Options panel that switches account sync and the background and effect sounds. Start sets each
 * on/off button pair from GamePlayer.IsSigned and the GameOption volumes, treating any volume
 * above zero as on. Each sound handler flips its pair, writes the volume to GameOption (zero for
 * off, the init value for on) and asks GameSoundManager to apply it. The login button starts
 * GamePlayer.AccountSync with three callbacks. Success shows a message whose OK closes the panel.
 * Failure signs out of Play Games and shows the buttons again. A duplicate account raises a yes/no
 * question that either syncs over the existing account or signs out.
 */
using JiniUtilities;
using UnityEngine;

public class Panel_Option : Panel_Base
{
    // ====================================================
    #region ::::::::::::: Serialization Field
    // ====================================================

    [SerializeField]
    private GameObject button_account_login;

    /// <summary>
    /// Shown in place of the login button when the player is already signed in.
    /// </summary>
    [SerializeField]
    private GameObject button_account_logined;

    [SerializeField]
    private GameObject button_account_logout;

    [SerializeField]
    private GameObject checkbox_background_sound_on;

    [SerializeField]
    private GameObject checkbox_background_sound_off;

    [SerializeField]
    private GameObject checkbox_effect_sound_on;

    [SerializeField]
    private GameObject checkbox_effect_sound_off;

    #endregion ----------- Serialization Field


    // ====================================================
    #region ::::::::::::: Member Field
    // ====================================================
    #endregion ----------- Member Field


    // ====================================================
    #region ::::::::::::: Constructor / Destructor
    // ====================================================
    #endregion ----------- Constructor / Destructor


    // ====================================================
    #region ::::::::::::: Monobehaviour Method
    // ====================================================

    void Start()
    {
        Debug.Log("GamePlayer.Instance.IsSigned = " + GamePlayer.Instance.IsSigned);
        if (GamePlayer.Instance.IsSigned)
        {
            button_account_login.SetActive(false);
            button_account_logined.SetActive(true);
        }
        else
        {
            button_account_login.SetActive(true);
            button_account_logined.SetActive(false);
        }

        // Volumes are treated as on/off switches: any value above zero shows the on checkbox, and
        // zero or less shows the off checkbox.
        if (GameOption.musicVolume > 0)
        {
            checkbox_background_sound_off.SetActive(false);
            checkbox_background_sound_on.SetActive(true);
        }
        else
        {
            checkbox_background_sound_off.SetActive(true);
            checkbox_background_sound_on.SetActive(false);
        }

        if (GameOption.soundVolume > 0)
        {
            checkbox_effect_sound_off.SetActive(false);
            checkbox_effect_sound_on.SetActive(true);
        }
        else
        {
            checkbox_effect_sound_off.SetActive(true);
            checkbox_effect_sound_on.SetActive(false);
        }

        Show(true);
    }

    void Update()
    {

    }

    #endregion ----------- Monobehaviour Method


    // ====================================================
    #region ::::::::::::: Entry Method
    // ====================================================

    private void LoginSuccess()
    {
        ShowWaitMessage(false);

        // The panel is destroyed only after the player dismisses the message.
        ShowMessage("동기화에 성공했습니다.", Panel_MessageDialog.MessageType.OK, delegate
        {
            Destroy(this.gameObject);
        });
    }

    private void LoginFailed()
    {
        ShowWaitMessage(false);

        ShowMessage("로그인을 할 수 없습니다.");

        // Signs out of Play Games and shows again the buttons that Click_Login hid.
        GamePlayer.Instance.PlayGamesLogout();

        button_account_login.SetActive(true);
        button_account_logout.SetActive(true);
    }

    private void LoginDuplicate()
    {
        ShowWaitMessage(false);

        // Yes retries through SetDuplicateAccountSync, reusing LoginSuccess and LoginFailed as its
        // outcomes. No signs out of Play Games and restores the buttons, the same way LoginFailed
        // does.
        ShowMessage("이미 연동된 계정 정보가 있습니다.\n현재 데이터로 연동하시게 되면,\n이미 연동된 계정의 정보(카드, 골드)\n는 삭제됩니다. 변경하시겠습니까?", Panel_MessageDialog.MessageType.YESNO, delegate
        {
            ShowWaitMessage(true);
            GamePlayer.Instance.SetDuplicateAccountSync(LoginSuccess, LoginFailed);
        }, delegate
        {
            GamePlayer.Instance.PlayGamesLogout();

            button_account_login.SetActive(true);
            button_account_logout.SetActive(true);
        });
    }

    #endregion ----------- Entry Method


    // ====================================================
    #region ::::::::::::: UI Event
    public void Click_Close()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);

        Destroy(this.gameObject);
    }

    public void Click_Login()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);

        ShowWaitMessage(true);

        // Both buttons stay hidden while the sync runs. The failure path and the
        // declined-duplicate path show them again; success closes the panel.
        button_account_login.SetActive(false);
        button_account_logout.SetActive(false);

        GamePlayer.Instance.AccountSync(LoginSuccess, LoginFailed, LoginDuplicate);
    }

    public void Click_Logout()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);

        ShowWaitMessage(true);

        button_account_login.SetActive(false);
        button_account_logout.SetActive(false);

        // After the account logout, the game is reloaded through Scene_Loading.
        GamePlayer.Instance.Logout();

        Application.LoadLevel("Scene_Loading");
    }

    public void Click_Background_Sound_On()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_tap, 1.0f, 0.0f, true);

        checkbox_background_sound_off.SetActive(false);
        checkbox_background_sound_on.SetActive(true);

        // Turning sound on restores the initial volume, not an earlier value, because switching it
        // off stores zero.
        GameOption.musicVolume = GameOption.init_musicVolume;
        GameSoundManager.Instance.ChangeMusicVolume();
    }

    public void Click_Background_Sound_Off()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_tap, 1.0f, 0.0f, true);

        checkbox_background_sound_off.SetActive(true);
        checkbox_background_sound_on.SetActive(false);

        // Zero is the value Start reads as off the next time the panel opens.
        GameOption.musicVolume = 0;
        GameSoundManager.Instance.ChangeMusicVolume();
    }

    public void Click_Effect_Sound_On()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_tap, 1.0f, 0.0f, true);

        checkbox_effect_sound_off.SetActive(false);
        checkbox_effect_sound_on.SetActive(true);

        // Works like the background switch: the initial effect volume is restored, not the last
        // value used.
        GameOption.soundVolume = GameOption.init_soundVolume;
        GameSoundManager.Instance.ChangeEffectVolume();
    }

    public void Click_Effect_Sound_Off()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_tap, 1.0f, 0.0f, true);

        checkbox_effect_sound_off.SetActive(true);
        checkbox_effect_sound_on.SetActive(false);

        // Stored as zero so Start shows the off checkbox the next time the panel opens.
        GameOption.soundVolume = 0;
        GameSoundManager.Instance.ChangeEffectVolume();
    }
    #endregion

}
