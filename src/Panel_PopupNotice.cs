/*
 * Popup for a single notice; SetNotice must be called before Start runs. Start destroys the popup
 * when the notice's is_popup is 0, fills in the title and description, and either reuses the
 * notice's cached texture or downloads image_url. A downloaded texture is stored back on the
 * notice, so a later popup for the same notice skips the download. Clicking the texture opens the
 * notice's URL only once the image step has finished. The toggle writes the show-again choice to
 * GameNoticeManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JiniUtilities;
using UnityEngine;

public class Panel_PopupNotice : Panel_Base
{
    // ====================================================
    #region ::::::::::::: Serialization Field
    // ====================================================

    [SerializeField]
    private UIToggle toggle_show_again;

    [SerializeField]
    private UILabel label_title;

    [SerializeField]
    private UILabel label_desc;

    [SerializeField]
    private UITexture texture;

    #endregion ----------- Serialization Field


    // ====================================================
    #region ::::::::::::: Member Field
    // ====================================================

    private TBNotice notice;

    /// <summary>
    /// has_texture is set when a download starts. is_done_download_texture controls Click_Texture
    /// and becomes true only once a texture has downloaded or no download was needed.
    /// </summary>
    private bool has_texture = false;
    private bool is_done_download_texture = false;

    #endregion ----------- Member Field


    // ====================================================
    #region ::::::::::::: Event
    // ====================================================

    public System.Action eventClickedConfirm;

    #endregion ----------- Event


    // ====================================================
    #region ::::::::::::: Constructor / Destructor
    // ====================================================
    #endregion ----------- Constructor / Destructor


    // ====================================================
    #region ::::::::::::: Monobehaviour Method
    // ====================================================

    void Start()
    {
        if (notice.is_popup == 0)
        {
            GameObject.Destroy(this.gameObject);
        }

        label_title.text = notice.notice_title;
        label_desc.text = notice.notice_desc;

        // Downloads only when no texture is cached and a URL exists. Otherwise the cached texture
        // is shown, even if it is null.
        if (notice.texture_image == null && !string.IsNullOrEmpty(notice.image_url))
        {
            StartCoroutine(CoDownloadImage(notice.image_url));
        }
        else
        {
            is_done_download_texture = true;

            texture.mainTexture = notice.texture_image;
        }
    }

    #endregion ----------- Monobehaviour Method


    // ====================================================
    #region ::::::::::::: Entry Method
    // ====================================================

    private IEnumerator CoDownloadImage(string url)
    {
        ShowWaitMessage(true);

        has_texture = true;

        WWW www = new WWW(url);
        yield return www;

        // If the download fails, the flag stays false, so clicking the texture does nothing for
        // this notice.
        if (www.isDone && www.error == null)
        {
            notice.texture_image = www.texture;
            texture.mainTexture = www.texture;

            is_done_download_texture = true;
        }

        // The request is disposed and the wait message is hidden on both outcomes.
        www.Dispose();

        ShowWaitMessage(false);
    }

    public void SetNotice(TBNotice notice)
    {
        this.notice = notice;
    }

    #endregion ----------- Entry Method

    #region ::::::::::::: UI Event
    public void Click_Confirm()
    {
        // The caller must assign eventClickedConfirm before the first click; this method does not
        // close the popup itself.
        eventClickedConfirm();
    }

    public void Click_Texture()
    {
        if (is_done_download_texture && !string.IsNullOrEmpty(notice.open_url) && !notice.open_url.Equals("NONE"))
        {
            // The URL is passed through OpenUrl_SessionKey before it is opened.
            Application.OpenURL(notice.OpenUrl_SessionKey(notice.open_url));
        }
    }

    public void Toggle_ShowAgain()
    {
        // The toggle value is inverted: checked means the notice should not be shown again.
        MonoSingleton<GameNoticeManager>.Instance.SetShowAgain(notice.id, !toggle_show_again.value);
    }
    #endregion

}
