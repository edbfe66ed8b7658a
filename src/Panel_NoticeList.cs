/*
 * Builds a scrollable list of notices fetched from the server. Start empties GameNoticeManager and
 * requests notices through WebAgent, and the success callback adds each notice to the manager.
 * Both callbacks raise a shared flag that the coroutine checks once per frame. After a success, a
 * banner coroutine runs for each stored notice, one at a time, and then UpdateNotice creates one
 * list item per notice and lays out the grid. After a failure, the wait message is hidden, the
 * error is shown in an OK dialog and no list items are created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JiniUtilities;
using UnityEngine;

public class Panel_NoticeList : Panel_Base
{
    // ====================================================
    #region ::::::::::::: Serialization Field
    // ====================================================

    [SerializeField]
    private UIScrollView scrollview;

    [SerializeField]
    private UIGrid grid;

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

    private IEnumerator Start()
    {
        Show(true);

        ShowWaitMessage(true);

        // Clearing first keeps notices from an earlier opening from being listed twice, because
        // the success callback only appends.
        MonoSingleton<GameNoticeManager>.Instance.RemoveNoticeAll();

        // Both callbacks set this flag, so the wait loop below ends on either outcome. errorMsg
        // stays null on success, which is how the branch after the loop tells the two outcomes
        // apart.
        bool get_result = false;
        string errorMsg = null;

        MonoSingleton<WebAgent>.Instance.GetNotice((result) =>
            {
                // The response's "result" entry is cast to a list, and each element is read as one
                // notice's dictionary.
                var notices = (IList<object>)result.ResultDictionary["result"];
                foreach (IDictionary<string, object> o in notices)
                {
                    TBNotice notice = new TBNotice(o);
                    MonoSingleton<GameNoticeManager>.Instance.AddNotice(notice);
                }

                get_result = true;
            },
            (error) =>
            {
                get_result = true;

                errorMsg = string.Format("Error:{0}", error.WebErrorMessage);
            });

        // Checks once per frame until one of the callbacks has run.
        while (!get_result)
        {
            yield return new WaitForEndOfFrame();
        }

        if (errorMsg != null)
        {
            ShowWaitMessage(false);
            ShowMessage(errorMsg, Panel_MessageDialog.MessageType.OK);
        }
        else
        {
            TBNotice[] notice_array = MonoSingleton<GameNoticeManager>.Instance.GetNotice();
            foreach (TBNotice notice in notice_array)
            {
                // Yielding on each banner coroutine runs them one after another, so the list is
                // built only after every banner step has finished.
                yield return StartCoroutine(MonoSingleton<GameNoticeManager>.Instance.AddNoticeBanner(notice));
            }

            ShowWaitMessage(false);

            UpdateNotice();
        }
    }

    void Update()
    {

    }

    #endregion ----------- Monobehaviour Method


    // ====================================================
    #region ::::::::::::: Entry Method
    // ====================================================

    private void UpdateNotice()
    {
        // The notices are read back from the manager rather than from the response, so the list
        // matches what Start just stored.
        TBNotice[] notice_array = MonoSingleton<GameNoticeManager>.Instance.GetNotice();
        foreach (TBNotice notice in notice_array)
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, PrefabLoader.GetPrefab("UINoticeListItem"));
            obj.GetComponent<UINoticeListItem>().notice = notice;
            obj.GetComponent<UINoticeListItem>().eventClick = delegate(TBNotice n)
            {
                // When open_url is null, empty or the literal "NONE", clicking the item does
                // nothing.
                if (!string.IsNullOrEmpty(n.open_url) && !n.open_url.Equals("NONE"))
                {
                    Debug.Log("OPEN "+n.open_url);
                    Application.OpenURL(n.open_url);
                }
            };
        }

        // The items are added after the grid's last layout, so the grid must be repositioned and
        // the scroll view reset to show them from the top.
        grid.Reposition();
        scrollview.ResetPosition();
    }

    #endregion ----------- Entry Method

    #region ::::::::::::: UI Event
    public void Click_Close()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);

        Destroy(this.gameObject);
    }
    #endregion

}
