/*
 * Right-hand lobby menu that switches the area between the home view and one full panel at a time.
 * The panels are battle, inventory, bible and shop. The selected button is highlighted by tweening
 * its first child, and opening a panel cross-fades it with the previous one. Start selects home,
 * and may open the inventory once if a preference asks for it. SetLobbyMain must be called first,
 * since the handlers show and hide that object.
 */
using UnityEngine;
using CYVATIX.TBL;
using JiniUtilities;
using System.Linq;

public class Panel_LobbyRightMenu : Panel_Base
{
    GameObject popupObject;
    GameObject panel_lobby_main;
    [SerializeField]
    private GameObject[] menu_buttons = null;

    void Start()
    {
        // Index 5 is home. The click handlers use indexes 1 to 5 directly as positions in
        // menu_buttons.
        SetSelectedMenuItem(5);

        var autoChangeMenu = PlayerPrefs.GetString("AUTO_OPEN_LOBBYMENU", string.Empty);
        switch (autoChangeMenu)
        {
            case "INVENTORY":
                Click_Inventory();
                break;
        }
        // The key is deleted after it is read, so the automatic opening happens only on this one
        // Start.
        PlayerPrefs.DeleteKey("AUTO_OPEN_LOBBYMENU");
    }

    void SetSelectedMenuItem(int index)
    {
        foreach (GameObject go in menu_buttons)
        {
            // An index of -1 resets every button. Otherwise only the unselected buttons slide back
            // to x 0 and scale 1.
            if (index == -1 || menu_buttons[index] != go)
            {
                LeanTween.moveLocalX(go.transform.GetChild(0).gameObject, 0.0f, 0.5f).setEase(LeanTweenType.easeInOutSine);
                LeanTween.scale(go.transform.GetChild(0).gameObject, Vector3.one, 0.25f).setEase(LeanTweenType.easeOutBack);
                if (index != -1)
                {
                    go.GetComponent<UIButton>().defaultColor = Color.white;
                }
                else
                {
                    go.GetComponent<UIButton>().defaultColor = Color.white;
                }
            }
        }

        if (index >= 0)
        {
            menu_buttons[index].GetComponent<UIButton>().defaultColor = Color.white;
            // The selected button's child grows to 1.35 and slides 30 units left.
            LeanTween.scale(menu_buttons[index].transform.GetChild(0).gameObject, Vector3.one * 1.35f, 0.25f).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalX(menu_buttons[index].transform.GetChild(0).gameObject, -30f, 0.5f).setEase(LeanTweenType.easeInOutSine);
        }
    }

    public void SetLobbyMain(GameObject go)
    {
        panel_lobby_main = go;
    }

    public void Click_ScanCard()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);
        panel_lobby_main.SetActive(false);
        StartCoroutine(CoShowScene("Scene_ScanCard"));
    }

    public void Click_Battle()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_selet_battle, 1.0f);
        SetSelectedMenuItem(1);
        ShowLobbyPanel("Panel_Battle");
    }

    public void Click_Inventory()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_selet_iventory, 1.0f);
        SetSelectedMenuItem(2);
        ShowLobbyPanel("Panel_Inventory");
    }

    public void Click_Bible()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_book, 1.0f);
        SetSelectedMenuItem(3);
        ShowLobbyPanel("Panel_Bible");
    }

    public void Click_Shop()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_shop, 1.0f);
        SetSelectedMenuItem(4);
        ShowLobbyPanel("Panel_CardStore");
    }

    public void Click_Home()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);
        SetSelectedMenuItem(5);

        panel_lobby_main.SetActive(true);
        // The character info is refreshed because it can change while another panel was open, for
        // example after letter claims.
        panel_lobby_main.GetComponentInChildren<Panel_LobbyCharacter>().UpdateCharacterInfo();
        panel_lobby_main.GetComponentInChildren<Panel_3DCharacter>().Play();

        // The popup is destroyed without a fade. Unity treats a destroyed object as false, so the
        // next ShowLobbyPanel sees no open popup.
        if (popupObject)
        {
            Destroy(popupObject);
        }
    }

    void ShowLobbyPanel(string panel_name)
    {
        if (popupObject)
        {
            // Asking for the panel already open does nothing. The name is set to panel_name on
            // creation so this comparison matches.
            if (popupObject.name == panel_name)
            {
                return;
            }

            GameObject oldpopup = popupObject;
            TweenAlpha fade = oldpopup.AddComponent<TweenAlpha>();

            fade.from = 1f;
            fade.to = 0f;
            fade.duration = 0.25f;
            fade.ignoreTimeScale = true;
            fade.PlayForward();
            // The old popup is destroyed only when its 0.25 s fade ends. Until then it overlaps
            // the incoming one while drifting by (-30, 30).
            fade.AddOnFinished(() =>
            {
                Destroy(oldpopup);
            });

            TweenPosition pos = popupObject.AddComponent<TweenPosition>();
            pos.from = popupObject.transform.localPosition;
            pos.to = popupObject.transform.localPosition + new Vector3(-30, 30, 0);
            pos.duration = 0.25f;
            pos.ignoreTimeScale = true;
            pos.PlayForward();
        }

        // The home view is hidden while any panel is shown; Click_Home turns it back on.
        panel_lobby_main.SetActive(false);
        popupObject = NGUITools.AddChild(UIInstantPanelWrapper.Instance.gameObject, PrefabLoader.GetPrefab(panel_name));
        popupObject.name = panel_name;

        if (popupObject.GetComponent<UIPanel>())
        {
            // The new panel starts invisible and fades in after a 0.125 s delay. It slides from
            // its position plus (30, -30) to its resting place. ignoreTimeScale keeps these tweens
            // running even when the time scale is zero.
            popupObject.GetComponent<UIPanel>().alpha = 0f;
            TweenAlpha fade = popupObject.AddComponent<TweenAlpha>();

            fade.from = 0f;
            fade.to = 1f;
            fade.delay = 0.125f;
            fade.duration = 0.25f;
            fade.ignoreTimeScale = true;
            fade.PlayForward();

            TweenPosition pos = popupObject.AddComponent<TweenPosition>();
            pos.from = popupObject.transform.localPosition - new Vector3(-30, 30, 0);
            pos.to = popupObject.transform.localPosition;
            pos.duration = 0.25f;
            pos.PlayForward();
            pos.ignoreTimeScale = true;
        }
        else
        {
            // Without a UIPanel, the new panel is still created and recorded, but it gets no fade
            // or slide.
            Debug.LogError("CAN NOT FIND A UIPanel");
        }
    }
}
