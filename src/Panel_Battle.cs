/*
 * Drives the battle mode menu, whose view handlers leave one of three views active: the first mode
 * choice, the second mode choice or the single battle view. Picking random or user-set skills on
 * the first view records isRandomSkill and moves to the second view. From there the flag goes
 * either to UISingleBattle or into the GamePlayer settings for a friend battle. View changes also
 * swap the shared background through UIRawTextureLoader, and OnDestroy puts the main background
 * back.
 */
using UnityEngine;
using CYVATIX.TBL;
using JiniUtilities;
public class Panel_Battle : Panel_Base {
	[SerializeField]
	private GameObject ModeSelect1;
	[SerializeField]
	private GameObject ModeSelect2;
	[SerializeField]
	private GameObject SingleBattle;
	
	/// <summary>
	/// Set by the first view's buttons and read when a battle starts. Click_CloseSingleBattle keeps
	/// the value chosen earlier.
	/// </summary>
	private bool isRandomSkill;

	/// <summary>
	/// Found once in Start. Every background change is skipped when the scene has no loader.
	/// </summary>
	private UIRawTextureLoader textureLoader = null;
	// Use this for initialization
	void Start () 
	{
		Show(true, false);
		
		ModeSelect1.SetActive(true);
		// Resetting before playing forward replays the entrance tweens each time the view is
		// shown, not only the first time.
		UITweener[] tweens = ModeSelect1.GetComponents<UITweener>();
        foreach (UITweener tween in tweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
   		ModeSelect2.SetActive(false);
		SingleBattle.SetActive(false);

		textureLoader = FindObjectOfType<UIRawTextureLoader>();
		if(textureLoader != null)
		{
			textureLoader.TextureChange(UIRawTextureLoader.eTextureName.BattleMode_Bg_01);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	/// <summary>
	/// The random and user-set handlers differ only in the flag they store. Both go to the second
	/// view with the second background.
	/// </summary>
	public void Click_RandomSkillBattle()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_battle, 1.0f, 0.0f, true);
		ModeSelect1.SetActive(false);
		ModeSelect2.SetActive(true);
		UITweener[] tweens = ModeSelect2.GetComponents<UITweener>();
        foreach (UITweener tween in tweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
		SingleBattle.SetActive(false);
		isRandomSkill = true;

		if(textureLoader != null)
		{
			textureLoader.TextureChange(UIRawTextureLoader.eTextureName.BattleMode_Bg_02);
		}
	}
	public void Click_UserSetSkillBattle()
	{
				GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_battle, 1.0f, 0.0f, true);
		ModeSelect1.SetActive(false);
		ModeSelect2.SetActive(true);
		UITweener[] tweens = ModeSelect2.GetComponents<UITweener>();
        foreach (UITweener tween in tweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
		SingleBattle.SetActive(false);
		isRandomSkill = false;

		if(textureLoader != null)
		{
			textureLoader.TextureChange(UIRawTextureLoader.eTextureName.BattleMode_Bg_02);
		}
	}
	/// <summary>
	/// Goes back to the first view and the first background. It leaves isRandomSkill as it was
	/// until another skill button is pressed.
	/// </summary>
	public void Click_CloseBattleType()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);
		ModeSelect1.SetActive(true);
		UITweener[] tweens = ModeSelect1.GetComponents<UITweener>();
        foreach (UITweener tween in tweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
		ModeSelect2.SetActive(false);
		SingleBattle.SetActive(false);

		if(textureLoader != null)
		{
			textureLoader.TextureChange(UIRawTextureLoader.eTextureName.BattleMode_Bg_01);
		}
	}
	/// <summary>
	/// Returns from the single battle view to the second mode view and keeps the skill choice made
	/// earlier.
	/// </summary>
	public void Click_CloseSingleBattle()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);
		ModeSelect1.SetActive(false);
		ModeSelect2.SetActive(true);
		UITweener[] tweens = ModeSelect2.GetComponents<UITweener>();
        foreach (UITweener tween in tweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
		SingleBattle.SetActive(false);

		if(textureLoader != null)
		{
			textureLoader.TextureChange(UIRawTextureLoader.eTextureName.BattleMode_Bg_02);
		}
	}
	public void Click_SingleBattle()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_battle, 1.0f, 0.0f, true);
		ModeSelect1.SetActive(false);
		ModeSelect2.SetActive(false);
		SingleBattle.SetActive(true);
		// The view is activated before the flag is passed. The background is not changed, so the
		// second background stays.
		SingleBattle.GetComponent<UISingleBattle>().isRandomSkill = isRandomSkill;
	}
	public void Click_FriendBattle()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_battle, 1.0f, 0.0f, true);
		// A random skill choice maps to the random skill friend battle type, and a user-set choice
		// maps to the random set type.
		GenericSingleton<GamePlayer>.Instance.player_battle_type = (isRandomSkill) ? GlobalDefines.eBattleType.BATTLE_FRIEND_RANDOM_SKILL : GlobalDefines.eBattleType.BATTLE_FRIEND_RANDOM_SET;
		// 인 게임 에서 사용할 아이템선택 슬롯 수
		GenericSingleton<GamePlayer>.Instance.player_max_item_card_slot = 1;
		// 인 게임 에서 사용할 스킬슬롯 수
		GenericSingleton<GamePlayer>.Instance.player_max_skill_card_slot = (isRandomSkill) ? 0 : 5;
		// Cleared so that single battle info left on the shared player object is not carried into
		// the game scene.
		GenericSingleton<GamePlayer>.Instance.single_battle_info = null;
		StartCoroutine(CoShowScene("Scene_Game"));
	}
	public void eventClickSlot(int slot_count)
	{
	}
    /// <summary>
    /// Restores the main background because the loader is found outside this panel and would
    /// otherwise keep the battle mode image.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(textureLoader != null)
		{
			textureLoader.TextureChange(UIRawTextureLoader.eTextureName.Main_Bg);
		}
    }
}
