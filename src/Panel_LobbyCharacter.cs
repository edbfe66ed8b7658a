/*
 * Fills the lobby's character card from GamePlayer: portrait, name, level, gold, win and loss
 * record, and rank. Other panels call UpdateCharacterInfo again after the gold or stats change.
 */
using UnityEngine;
using CYVATIX.TBL;
using JiniUtilities;

public class Panel_LobbyCharacter : MonoBehaviour
{
    [SerializeField]
    private UISprite spriteCharacterIcon = null;
    [SerializeField]
    private UILabel labelCharacterName = null;
    [SerializeField]
    private UILabel labelCharacterLevel = null;
    [SerializeField]
    private UILabel labelJunglePoint = null;
    [SerializeField]
    private UILabel labelBettleStat = null;
    [SerializeField]
    private UILabel labelRank = null;

    private GameObject popupObject;

    void Start()
    {
        UpdateCharacterInfo();
    }

   public void UpdateCharacterInfo()
    {
        SetCharacterIcon();

        this.labelCharacterName.text = GamePlayer.Instance.NAME;
        this.labelCharacterLevel.text = string.Format("LV. {0}", GamePlayer.Instance.LEVEL);
        // "{0:n0}" adds group separators, e.g. 12345 becomes "12,345 G" in an English culture.
        this.labelJunglePoint.text = string.Format("{0:n0} G", GamePlayer.Instance.GOLD);
        // Losses are derived rather than stored. For example, 10 games and 7 wins show "7 승 3 패".
        int loseCount = GamePlayer.Instance.PLAYCOUNT - GamePlayer.Instance.WINCOUNT;
        this.labelBettleStat.text = string.Format("{0} 승 {1} 패", GamePlayer.Instance.WINCOUNT, loseCount);
        this.labelRank.text = string.Format("{0:n0} 위", GamePlayer.Instance.RANK);
    }

    void SetCharacterIcon()
    {
        // SUMMONER values 1 to 5 pick portraits 00 to 04. Any other value leaves the current
        // sprite in place.
        switch (GamePlayer.Instance.SUMMONER)
        {
            case 1:
                spriteCharacterIcon.spriteName = "Cha_portrait_Sample_00";
                break;
            case 2:
                spriteCharacterIcon.spriteName = "Cha_portrait_Sample_01";
                break;
            case 3:
                spriteCharacterIcon.spriteName = "Cha_portrait_Sample_02";
                break;
            case 4:
                spriteCharacterIcon.spriteName = "Cha_portrait_Sample_03";
                break;
            case 5:
                spriteCharacterIcon.spriteName = "Cha_portrait_Sample_04";
                break;
        }
    }

    public void Click_OpenRankWindow()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);
        // The previous ranking popup is destroyed first so that only one exists at a time.
        if (popupObject)
        {
            Destroy(popupObject);
        }

        popupObject = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_Ranking"));
    }

}
