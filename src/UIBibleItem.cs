/*
 * One entry in the bible grid, built from an Igras table row. SetItem must be called before Start,
 * which uses the stored row to set the localized name, the image loaded by the row's key, the gold
 * price and the grade frame. Start also tints the image grey when the player does not own the
 * card. The price follows show_price, which must likewise be set before Start, and the
 * remaining-time label is always hidden here. Clicking passes the row to eventClickItem.
 */
using static CYVATIX.TBL.Table_Enum;
using static CYVATIX.TBL.Table_Igras;
using static CYVATIX.TBL.Table_Item;
using UnityEngine;
using Values = CYVATIX.TBL.Table_Igras.Data.Values;

public class UIBibleItem : MonoBehaviour
{
    // ====================================================
    #region ::::::::::::: Serialization Field
    // ====================================================

    [SerializeField]
    UITexture texture_igras;

    [SerializeField]
    private UISprite sprite_bg;

    [SerializeField]
    private UISprite sprite_bg_frame;

    [SerializeField]
    private UILabel label_name;

    [SerializeField]
    private UILabel label_gold;

    [SerializeField]
    private UILabel label_remain_time;

    #endregion ----------- Serialization Field


    // ====================================================
    #region ::::::::::::: Member Field
    // ====================================================

    private Values item;

    /// <summary>
    /// When false, Start darkens the picture with color_inactive; changing it after Start has no
    /// effect.
    /// </summary>
    private bool hasItem;

    #endregion ----------- Member Field


    // ====================================================
    #region ::::::::::::: Event
    // ====================================================

    public System.Action<Values> eventClickItem;

    #endregion ----------- Event


    // ====================================================
    #region ::::::::::::: Property
    // ====================================================

    [HideInInspector]
    public bool show_price;

    /// <summary>
    /// Tint applied in Start to the picture of a card the player does not own.
    /// </summary>
    [HideInInspector]
    public Color color_inactive = new Color(0.25f, 0.25f, 0.25f);

    #endregion ----------- Property


    // ====================================================
    #region ::::::::::::: Constructor / Destructor
    // ====================================================
    #endregion ----------- Constructor / Destructor


    // ====================================================
    #region ::::::::::::: Monobehaviour Method
    // ====================================================

    void Start()
    {
        label_name.text = TableManager.GetString(item._name);
        texture_igras.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasBible(item._key.ToString());

        if (!hasItem)
        {
            texture_igras.color = color_inactive;
        }

        // The n0 format adds thousands separators and drops decimals; for example, 12500 becomes
        // "12,500" in an English culture.
        label_gold.text = string.Format("{0:n0}", item._card_gold);
        label_gold.gameObject.SetActive(show_price);
        label_remain_time.gameObject.SetActive(false);

        SetFrame(item._grade);
    }
    #endregion ----------- Monobehaviour Method


    // ====================================================
    #region ::::::::::::: Entry Method
    // ====================================================

    public void SetItem(Values item, bool hasItem)
    {
        this.item = item;
        this.hasItem = hasItem;
    }

    /// <summary>
    /// Grade 5 uses the gold sprites, grade 4 silver, and every other value bronze.
    /// </summary>
    private void SetFrame(int grade)
    {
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
    #endregion ----------- Entry Method

    #region ::::::::::::: UI Event
    public void Click_Item()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_selectcard, 1.0f, 0.0f, true);

        // eventClickItem must be assigned before a click; it receives the row stored by SetItem.
        eventClickItem(item);
    }
    #endregion
}
