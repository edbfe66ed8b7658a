/*
 * Store tile for an Igras card. SetItem stores a table row. If a row was set, Start loads its
 * icon, localized name, gold price and grade frame; with no row, the tile keeps its prefab
 * defaults. Clicking passes the stored row to eventClick, which is called directly, so it must be
 * assigned before the first click.
 */
using static CYVATIX.TBL.Table_Igras;
using static CYVATIX.TBL.Table_Item;
using UnityEngine;
using Values = CYVATIX.TBL.Table_Igras.Data.Values;

public class UICardStoreIgras : MonoBehaviour
{
    // ====================================================
    #region ::::::::::::: Serialization Field
    // ====================================================

    [SerializeField]
    private UISprite sprite_bg;

    [SerializeField]
    private UISprite sprite_bg_frame;

    [SerializeField]
    private UISprite sprite_name_bg;

    [SerializeField]
    private UITexture texture_pic;

    [SerializeField]
    private UILabel label_name;

    [SerializeField]
    private UILabel label_price;

    #endregion ----------- Serialization Field


    // ====================================================
    #region ::::::::::::: Member Field
    // ====================================================

    private Values card_info;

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
        if (card_info != null)
        {
            // The image is looked up by the row's icon name, not by its key.
            texture_pic.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasBible(card_info._icon);
            label_name.text = TableManager.GetString(card_info._name);
            // Formatted with thousands separators; for example, 3000 shows as "3,000" in an
            // English culture.
            label_price.text = string.Format("{0:n0}", card_info._card_gold);

            SetFrame(card_info._grade);
        }
    }
    #endregion ----------- Monobehaviour Method


    // ====================================================
    #region ::::::::::::: Entry Method
    // ====================================================

    private void SetFrame(int grade)
    {
        // Grade 5 uses gold, grade 4 silver, and any other value bronze. The name box sprite
        // follows the same tier.
        switch (grade)
        {
            case 5:
                sprite_bg.spriteName = "Igras_Gold_Bg";
                sprite_bg_frame.spriteName = "Igras_Gold_Line";
                sprite_name_bg.spriteName = "Igras_Txt_Box_Gold";
                break;
            case 4:
                sprite_bg.spriteName = "Igras_Silver_Bg";
                sprite_bg_frame.spriteName = "Igras_Silver_Line";
                sprite_name_bg.spriteName = "Igras_Txt_Box_Silver";
                break;
            default:
                sprite_bg.spriteName = "Igras_Bronze_Bg";
                sprite_bg_frame.spriteName = "Igras_Bronze_Line";
                sprite_name_bg.spriteName = "Igras_Txt_Box_Bronze";
                break;
        }
    }

    /// <summary>
    /// Only stores the row. The visuals are set only in Start, so this call must come before Start
    /// to have any effect.
    /// </summary>
    public void SetItem(Values card_info)
    {
        this.card_info = card_info;
    }
    #endregion ----------- Entry Method

    #region ::::::::::::: UI Event
    public void Click_Item()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_selectcard, 1.0f, 0.0f, true);

        // Passes the stored row, which is null if SetItem was never called.
        eventClick(this.card_info);
    }
    #endregion
}
