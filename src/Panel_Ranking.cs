/*
 * Ranking panel that shows the player's own row and a list of entries from the server. Awake
 * builds the player's row from GamePlayer values, so that row is filled before Start. Start calls
 * GetRank with the arguments 10 and 0. On success, each entry in "ranks" becomes a UIRankItem
 * under the grid, and the grid is then laid out. On failure, a retry-later message is shown and
 * the error is logged. Both outcomes hide the loading overlay.
 */
using System.Collections;
using System.Collections.Generic;
using JiniUtilities;
using UnityEngine;

public class Panel_Ranking : Panel_Base
{
    // ====================================================
    #region ::::::::::::: Serialization Field
    // ====================================================

    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private UIRankItem rankitemMe;

    [SerializeField]
    private GameObject loadingWrapper;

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

    void Awake()
    {
        // Uses the rank, name, win count, play count and score held locally on GamePlayer, not
        // values from the server response.
        TBRank rank = new TBRank(GamePlayer.Instance.RANK, GamePlayer.Instance.NAME, GamePlayer.Instance.WINCOUNT, GamePlayer.Instance.PLAYCOUNT, GamePlayer.Instance.SCORE);

        rankitemMe.SetRankData(rank);
    }

    void Start()
    {
        MonoSingleton<WebAgent>.Instance.GetRank(10, 0, delegate(JiniUtilities.IResult result)
        {
            // The loading overlay stays up until one of the two callbacks runs.
            loadingWrapper.SetActive(false);

            Debug.Log("result.RawResult " + result.RawResult);

            // The "ranks" entry is cast to a list, and each element is read as one rank's
            // dictionary.
            var ranks = (IList<object>)result.ResultDictionary["ranks"];

            foreach (IDictionary<string, object> o in ranks)
            {
                TBRank rank = new TBRank(o);
                GameObject go = NGUITools.AddChild(grid.gameObject, PrefabLoader.GetPrefab("UIRankItem"));
                go.GetComponent<UIRankItem>().SetRankData(rank);
            }

            // The rows are added after the grid's layout, so the grid must be repositioned and the
            // scroll view reset to show them from the top.
            grid.Reposition();
            scrollView.ResetPosition();

        }, delegate(WebError error)
        {
            loadingWrapper.SetActive(false);

            ShowMessage("잠시후 다시 시도해주세요.", Panel_MessageDialog.MessageType.OK);

            Debug.LogError(error.WebErrorMessage);
        });
    }

    #endregion ----------- Monobehaviour Method


    // ====================================================
    #region ::::::::::::: Entry Method
    // ====================================================
    #endregion ----------- Entry Method

    #region ::::::::::::: UI Event
    public void Click_Close()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);

        Destroy(this.gameObject);
    }
    #endregion

}
