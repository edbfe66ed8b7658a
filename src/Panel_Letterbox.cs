/*
 * Loads the player's mail from the server into GameLetterboxManager and lists each letter as a
 * row. Letters can be claimed singly or all at once. Each claim is a server call; on success it
 * sets the player's gold from the reply, refreshes the lobby character panel and shows a popup
 * with the points. The local letter store and the "LETTER_COUNT" preference are then updated.
 * Every request shows the wait message and hides it again in each of its three callbacks.
 * SetLobbyMain must be called before any claim succeeds, because the claim handlers use that
 * object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JiniUtilities;

public class Panel_Letterbox : Panel_Base
{
    [SerializeField]
    private UIScrollView scrollview = null;
    [SerializeField]
    private UIGrid grid = null;
    private GameObject panel_lobby_main;

    void Start()
    {
        Show(true, false);
        // The local store is emptied before the fetch so the server's list replaces it rather than
        // adding to it.
        GameLetterboxManager.Instance.RemoveLetterAll();

        ShowWaitMessage(true);
        WebAgent.Instance.GetLetterbox(GamePlayer.Instance.SID, (result) =>
        {
            // On a false result, nothing is added and the list stays empty, but the wait message
            // is still hidden.
            if (Convert.ToBoolean(result.ResultDictionary["result"]) == true)
            {
                IList<object> mailbox = (IList<object>)result.ResultDictionary["mailbox"];
                foreach (var item in mailbox)
                {
                    TBLetter letter = new TBLetter((IDictionary<string, object>)item);
                    GameLetterboxManager.Instance.AddLetter(letter);
                }

                UpdateLetterbox();
            }

            ShowWaitMessage(false);
        },
        (error) =>
        {
            ShowWaitMessage(false);
            ShowMessage(string.Format("Error:{0}", error.WebErrorMessage), Panel_MessageDialog.MessageType.OK);
        },
        (isSessionExpire) =>
        {
            ShowWaitMessage(false);
            if (isSessionExpire)
            {
                WebAgent.Instance.SendSessionOut();
            }
            else
            {
                WebAgent.Instance.SendNetworkDisconnect();
            }
        });
    }

    public void SetLobbyMain(GameObject go)
    {
        panel_lobby_main = go;
    }

    /// <summary>
    /// Rows are added for every stored letter without clearing the grid first, so callers clear old
    /// rows before calling again.
    /// </summary>
    private void UpdateLetterbox()
    {
        var letter = GameLetterboxManager.Instance.GetLetter();
        foreach (var item in letter)
        {
            GameObject go = NGUITools.AddChild(this.grid.gameObject, PrefabLoader.GetPrefab("UILetterboxListItem"));
            go.GetComponent<UILetterboxListItem>().letter = item;
            go.GetComponent<UILetterboxListItem>().eventClick = (TBLetter n) =>
            {
                // A row's click claims that one letter by id. Its gift_point is passed along only
                // for the popup.
                RewardPoint(n.id, n.gift_point);
            };
        }

        this.grid.Reposition();
        this.scrollview.ResetPosition();
    }

    private void RewardPoint(int id, int point)
    {
        ShowWaitMessage(true);
        WebAgent.Instance.SetLetterbox(GamePlayer.Instance.SID, id, (result) =>
        {
            if (Convert.ToBoolean(result.ResultDictionary["result"]) == true)
            {
                GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_getall, 1.0f);
                // The gold value comes from the server reply's "point", not from adding the
                // letter's gift_point locally.
                GamePlayer.Instance.SetGold(Convert.ToInt32(result.ResultDictionary["point"]));
                panel_lobby_main.GetComponent<Panel_LobbyCharacter>().UpdateCharacterInfo();
                GameObject go = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_PopupLetter"));
                go.GetComponent<UIPanel>().depth = this.GetComponent<UIPanel>().depth + 10;
                go.GetComponent<Panel_PopupLetter>().SetPoint(point);
                // The letter is removed locally, and the saved count is updated to the new total.
                // The rows are then rebuilt from what remains.
                GameLetterboxManager.Instance.RemoveLetter(id);
                PlayerPrefs.SetInt("LETTER_COUNT", GameLetterboxManager.Instance.GetLetterCount());
                NGUITools.DestroyChildren(this.grid.transform);
                UpdateLetterbox();
            }
            ShowWaitMessage(false);
        },
        (error) =>
        {
            ShowWaitMessage(false);
            ShowMessage(string.Format("Error:{0}", error.WebErrorMessage), Panel_MessageDialog.MessageType.OK);
        },
        (isSessionExpire) =>
        {
            ShowWaitMessage(false);
            if (isSessionExpire)
            {
                WebAgent.Instance.SendSessionOut();
            }
            else
            {
                WebAgent.Instance.SendNetworkDisconnect();
            }
        });
    }

    public void Click_ReceiveAll()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);

        // With no stored letters, only the click sound plays and no request is sent.
        if (GameLetterboxManager.Instance.GetLetterCount() > 0 )
        {
            RewardPoint_All();
        }
    }

    private void RewardPoint_All()
    {
        ShowWaitMessage(true);
        WebAgent.Instance.SetLetterbox_All(GamePlayer.Instance.SID, (result) =>
        {
            if (Convert.ToBoolean(result.ResultDictionary["result"]) == true)
            {
                int point = Convert.ToInt32(result.ResultDictionary["point"]);
                GamePlayer.Instance.SetGold(point);
                panel_lobby_main.GetComponent<Panel_LobbyCharacter>().UpdateCharacterInfo();
                // point is reused for the popup total, summed from the local letters. This must
                // happen before RemoveLetterAll empties them. For example, letters worth 100 and
                // 50 show 150.
                point = 0;
                var letter = GameLetterboxManager.Instance.GetLetter();
                for (int i = 0; i < letter.Length; i++)
                {
                    point += letter[i].gift_point;
                }
                GameObject go = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_PopupLetter"));
                go.GetComponent<UIPanel>().depth = this.GetComponent<UIPanel>().depth + 10;
                go.GetComponent<Panel_PopupLetter>().SetPoint(point);
                GameLetterboxManager.Instance.RemoveLetterAll();
                PlayerPrefs.SetInt("LETTER_COUNT", 0);
                // The rows are destroyed and not rebuilt, since no letters remain.
                NGUITools.DestroyChildren(this.grid.transform);
            }
            ShowWaitMessage(false);
        },
        (error) =>
        {
            ShowWaitMessage(false);
            ShowMessage(string.Format("Error:{0}", error.WebErrorMessage), Panel_MessageDialog.MessageType.OK);
        },
        (isSessionExpire) =>
        {
            ShowWaitMessage(false);
            if (isSessionExpire)
            {
                WebAgent.Instance.SendSessionOut();
            }
            else
            {
                WebAgent.Instance.SendNetworkDisconnect();
            }
        });
    }

    public void Click_Close()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);

        // The current letter count is saved on close so the lobby can read it after this panel is
        // gone.
        PlayerPrefs.SetInt("LETTER_COUNT", GameLetterboxManager.Instance.GetLetterCount());
        Destroy(this.gameObject);
    }
}
