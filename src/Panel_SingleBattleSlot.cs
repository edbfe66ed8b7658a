/*
 * Slot-selection panel for a single battle. Start shows the panel and fills every shadow texture
 * with the same bible image, loaded with the key "1002". The three slot buttons play a click sound
 * and pass 1, 3 or 5 to eventClickSlot, which the creator must assign before any click. The back
 * button only destroys the panel.
 */
using System;
using JiniUtilities;
using UnityEngine;

public class Panel_SingleBattleSlot : Panel_Base
{
    // ====================================================
    #region ::::::::::::: Serialization Field
    // ====================================================

    [SerializeField]
    private UITexture[] textures_igras_shadow;

    #endregion ----------- Serialization Field


    // ====================================================
    #region ::::::::::::: Member Field
    // ====================================================
    #endregion ----------- Member Field


    // ====================================================
    #region ::::::::::::: Event
    // ====================================================

    public System.Action<int> eventClickSlot;

    #endregion ----------- Event


    // ====================================================
    #region ::::::::::::: Constructor / Destructor
    // ====================================================
    #endregion ----------- Constructor / Destructor


    // ====================================================
    #region ::::::::::::: Monobehaviour Method
    // ====================================================

    private void Start()
    {
        Show(true);

        foreach (UITexture texture in textures_igras_shadow)
        {
            // Every texture gets the same image, because the key is a fixed string.
            texture.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasBible("1002");
        }
    }
    #endregion ----------- Monobehaviour Method

    #region ::::::::::::: UI Event
    public void Click_Back()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);

        Destroy(this.gameObject);
    }

    public void Click_Slot1()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);

        // The value passed is the number in the method name, not an index, so handlers receive 1,
        // 3 or 5.
        eventClickSlot(1);
    }

    public void Click_Slot3()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);

        eventClickSlot(3);
    }

    public void Click_Slot5()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);

        eventClickSlot(5);
    }
    #endregion
}
