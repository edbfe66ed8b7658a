/*
 * Lobby menu in the lower left: the buttons open notice, option, ranking-free popups, the
 * letterbox and a scene. Each time it is enabled, its buttons play a short pulse one after
 * another.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYVATIX.TBL;
using JiniUtilities;

public class Panel_LobbyButtomLeftMenu : Panel_Base
{
    public Action eventClick_Letterbox = null;

    void Start()
    {

    }

    void OnEnable()
    {
        StartCoroutine(TableIconEffect());
    }

    /// <summary>
    /// After 0.1 s, it indexes the first table.columns children in turn. Each is scaled to 1.5,
    /// held for the current duration and scaled back. The duration shrinks by 0.012 s per button:
    /// 0.15 s up for the first, then 0.138 s, 0.126 s and so on.
    /// </summary>
    IEnumerator TableIconEffect()
    {
        yield return new WaitForSeconds(0.1f);
        UITable table = GetComponentInChildren<UITable>();
        Transform[] listBtn = table.GetChildList().ToArray();
        float dur = 0.15f;
        for (int i = 0; i < table.columns; i++)
        {
            LeanTween.scale(listBtn[i].gameObject, Vector3.one * 1.5f, dur);
            dur -= 0.012f;
            yield return new WaitForSeconds(dur);
            LeanTween.scale(listBtn[i].gameObject, Vector3.one, dur);
        }
    }

    public void Click_Notice()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);
        NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_NoticeList"));
    }

    public void Click_Setting()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);
        NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_Option"));
    }

    public void Click_Tutorial()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);
        StartCoroutine(CoShowScene("Scene_SummonCard"));
    }

    public void Click_Letterbox()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_post, 1.0f);
        GameObject go = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_Letterbox"));
        // The character panel is found among the parent's children, inactive ones included. The
        // letterbox can then refresh it after a claim.
        GameObject panel_lobby_main = transform.parent.GetComponentInChildren<Panel_LobbyCharacter>(true).gameObject;
        go.GetComponent<Panel_Letterbox>().SetLobbyMain(panel_lobby_main);

        // The optional callback runs after the letterbox panel has been created.
        if (eventClick_Letterbox != null)
            eventClick_Letterbox();
    }

    public void Click_GameGuide()
    {
        Application.OpenURL(GameOption.gameGuideURL);
    }

}
