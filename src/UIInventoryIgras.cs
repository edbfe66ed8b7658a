/*
 * Inventory tile for an owned Igras card, combining a table row with the player's card record.
 * SetItem stores both, and Start builds the tile only when the record is present: image, localized
 * name, count, remaining time and grade frame. A count of zero or less disables the count label. A
 * remaining time of zero or less disables the timer sprite and leaves the time label hidden.
 * Clicking passes the table row to eventClick if a handler is assigned.
 */
using System;
using static CYVATIX.TBL.Table_Enum;
using static CYVATIX.TBL.Table_Igras;
using static CYVATIX.TBL.Table_Item;
using UnityEngine;
using UnityEngine.UI;
using Values = CYVATIX.TBL.Table_Igras.Data.Values;

public class UIInventoryIgras : MonoBehaviour
{
    // ====================================================
    #region ::::::::::::: Serialization Field
    // ====================================================

    [SerializeField]
    private UISprite sprite_bg;

    [SerializeField]
    private UISprite sprite_bg_frame;

    [SerializeField]
    private UISprite sprite_timer;

    [SerializeField]
    private UITexture texture_pic;

    [SerializeField]
    private UILabel label_name;

    [SerializeField]
    private UILabel label_count;

    [SerializeField]
    private UILabel label_remain_time;

    #endregion ----------- Serialization Field


    // ====================================================
    #region ::::::::::::: Member Field
    // ====================================================

    private Values card_info;

    private TBUserIgrasCards card_data;

    #endregion ----------- Member Field


    // ====================================================
    #region ::::::::::::: Event
    // ====================================================

    public System.Action<Values> eventClick;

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
        // Hidden first; it is shown again below only when time remains.
        label_remain_time.gameObject.SetActive(false);

        // Only the record is checked here, yet the row is read inside this block, so SetItem must
        // supply a row along with the record.
        if (card_data != null)
        {
            texture_pic.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasBible(card_info._icon);
            label_name.text = TableManager.GetString(card_info._name);

            // For example, a count of 3 shows "3", and a count of 0 disables the label.
            if (card_data.card_count > 0)
            {
                label_count.text = card_data.card_count.ToString();
            }
            else
            {
                label_count.enabled = false;
            }

            // remain_time_string is shown as given.
            if (card_data.remain_time > 0)
            {
                label_remain_time.gameObject.SetActive(true);
                label_remain_time.text = card_data.remain_time_string;
            }
            else
            {
                sprite_timer.enabled = false;
            }

            SetFrame(card_info._grade);
        }
    }
    #endregion ----------- Monobehaviour Method


    // ====================================================
    #region ::::::::::::: Entry Method
    // ====================================================

    private void SetFrame(int grade)
    {
        // Grade 5 uses gold, grade 4 silver, and any other value bronze.
        switch (grade)
        {
            case 5:
                sprite_bg.spriteName = "Igras_Gold_Bg";
                sprite_bg_frame.spriteName = "Igras_Gold_Line";
                break;
            case 4:
                sprite_bg.spriteName = "Igras_Silver_Bg";
                sprite_bg_frame.spriteName = "Igras_Silver_Line";
                break;
            default:
                sprite_bg.spriteName = "Igras_Bronze_Bg";
                sprite_bg_frame.spriteName = "Igras_Bronze_Line";
                break;
        }
    }

    public void SetItem(Values card_info, TBUserIgrasCards card_data)
    {
        this.card_info = card_info;
        this.card_data = card_data;
    }
    #endregion ----------- Entry Method

    #region ::::::::::::: UI Event
    public void Click_Item()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_selectcard, 1.0f, 0.0f, true);

        // A missing handler is skipped, so the tile can be used for display only.
        if(eventClick!=null)
        eventClick(this.card_info);
    }
    #endregion
}
