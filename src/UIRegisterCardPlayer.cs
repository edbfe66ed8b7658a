/*
 * Runs one player's card-registration panel as a step machine that moves from None through Igras,
 * Item and SkillCard1 to SkillCard5 to Finish, and every other method reads the step field.
 * SetNextStep registers the scanned card for the current step, briefly shows it in a
 * UIRegisteredCard popup, slides in the next slot and advances. SetCancelStep moves back and
 * clears a slot through SetSlot. Slot 0 holds the item and slots 1 to 5 the skills, and slot_key,
 * slot_card_type and use_in_inventory use the same indices. A delete click on any slot is passed
 * on through CancelCardProcess.
 */
using System;
using UnityEngine;

public class UIRegisterCardPlayer : MonoBehaviour
{
    /// <summary>
    /// Chooses the side the panel's elements slide toward. With None, Show only sets isShow,
    /// SetCancelStep treats it like Right (x 200), and the popup from ShowRegisterCard goes left.
    /// </summary>
    public enum HideDirection
    {
        None,
        Left,
        Right
    }

	/// <summary>
	/// Read by Show, SetCancelStep and ShowRegisterCard. This class never assigns it, so it stays
	/// None until another script sets it.
	/// </summary>
	[HideInInspector]
	public UIRegisterCardPlayer.HideDirection hide_direction;

    [SerializeField]
    private GameObject go_wrapper;
    /// <summary>
    /// Index 0 is the item slot, flagged in Start, and indices 1 to 5 are the skill slots. Show and
    /// SetFinished only touch indices from 1 up, so slot 0 is moved only by the step logic.
    /// </summary>
    [SerializeField]
    private UICardSlot[] card_slots;
    [SerializeField]
    private UITexture texture_igras;
    [SerializeField]
    private UISprite sprite_summoner;

    /// <summary>
    /// Starts at None, so the first SetNextStep call only moves to Igras and does not register a
    /// card.
    /// </summary>
    private GlobalDefines.eRegisterCardStep step = GlobalDefines.eRegisterCardStep.None;
    /// <summary>
    /// Must be assigned before any delete click, because Clicked_DeleteSlot calls Invoke on it
    /// directly and invoking a null delegate throws.
    /// </summary>
    public System.Action CancelCardProcess;

	/// <summary>
	/// Written only by SetIgras. The Igras case of SetNextStep updates the portrait but leaves this
	/// key unchanged.
	/// </summary>
	[HideInInspector]
    public int igras_key;
    [HideInInspector]
    public bool igras_use_in_inventory;

	/// <summary>
	/// Table keys parallel to card_slots, where 0 marks a slot that SetSlot emptied. This class
	/// never allocates the array, so it must be assigned with one entry per slot before the first
	/// SetSlot call.
	/// </summary>
	[HideInInspector]
	public int[] slot_key;
	/// <summary>
	/// Card type per slot, parallel to slot_key, where None marks an emptied slot. Like slot_key,
	/// it must be assigned before SetSlot runs.
	/// </summary>
	[HideInInspector]
	public GlobalDefines.eImageTargetType[] slot_card_type;

	/// <summary>
	/// Starts true, but Start calls Show(false), so it reads false once the panel has started.
	/// </summary>
	[HideInInspector]
	public bool isShow = true;

    string head_text = string.Empty;

	/// <summary>
	/// Fixed at six entries, one per slot. SetSlot copies the card's flag here or resets it to
	/// false.
	/// </summary>
	[HideInInspector]
    public bool[] use_in_inventory = new bool[6];

    /// <summary>
    /// Stays -1 until SetSummoner is called.
    /// </summary>
    int summoner_key = -1;

    public GlobalDefines.eRegisterCardStep CurrentStep
    {
        get { return this.step; }
    }

	[HideInInspector]
	public bool IsFinishRegister
	{
		get { return this.step == GlobalDefines.eRegisterCardStep.Finish; }
	}

    public int SummonerKey
    {
        get { return this.summoner_key; }
    }

	/// <summary>
	/// Hides the skill slots, routes every slot's delete button to this panel's cancel handler and
	/// marks slot 0 as the item slot.
	/// </summary>
	void Start()
	{
		Show (false);

		foreach (var slot in card_slots) {
			slot.eventClickDelete = this.Clicked_DeleteSlot;
		}


        card_slots[0].is_item = true;
	}

    /// <summary>
    /// Stores the key and shows the icon named in that summoner's table row.
    /// </summary>
    public void SetSummoner(int summoner_key)
    {
        this.summoner_key = summoner_key;
        CYVATIX.TBL.Table_Summoner.Data.Values table = CYVATIX.TBL.Table_Summoner.Data.GetItem(summoner_key);
        sprite_summoner.spriteName = table._icon;
    }

	/// <summary>
	/// Records the character card's key and inventory flag and loads its portrait from the icon
	/// name in the Igras table. Unlike SetNextStep, it changes neither the step nor the slots, and
	/// it spawns no popup.
	/// </summary>
	public void SetIgras(CardInfo cardinfo)
	{
		this.igras_key = cardinfo._tableKey;
        this.igras_use_in_inventory = cardinfo._use_in_inventory;
		this.texture_igras.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasPortrait(CYVATIX.TBL.Table_Igras.Data.GetItem(cardinfo._tableKey)._icon);
		Debug.Log ("texture_igras.mainTexture " +name + " / " + texture_igras.mainTexture);
    }

	/// <summary>
	/// Keeps the three parallel arrays and the slot view in step. A null cardinfo resets the slot
	/// to key 0, type None and false, and the null is still passed to the slot's SetCardInfo.
	/// </summary>
	public void SetSlot(int index, CardInfo cardinfo)
	{
        UnityEngine.Debug.Log("index " + index);
		if (cardinfo != null)
        {
            this.slot_key[index] = cardinfo._tableKey;
			this.slot_card_type[index] = cardinfo._cardType;
            this.use_in_inventory[index] = cardinfo._use_in_inventory;
			this.card_slots [index].SetCardInfo (cardinfo);
        }
        else
        {
            this.slot_key[index] = 0;
			this.slot_card_type[index] = GlobalDefines.eImageTargetType.None;
            this.use_in_inventory[index] = false;
			this.card_slots [index].SetCardInfo (cardinfo);
        }
	}

    /// <summary>
    /// Jumps straight to Finish without going through the remaining steps, and hides skill slots 1
    /// to 5 while leaving slot 0 as it is.
    /// </summary>
    public void SetFinished()
    {
        step = GlobalDefines.eRegisterCardStep.Finish;
        for (int i = 1; i < this.card_slots.Length; ++i)
        {
            this.card_slots[i].SetUnshown();
        }
    }

	/// <summary>
	/// Staggers the slot tweens. The delay starts at 0.2 s and grows by 0.2 s before each slot, so
	/// slot 1 starts at 0.4 s and slot 5 at 1.2 s, and each move takes 1 s. Shown slots go to local
	/// x 44 on the left side or 54 on the right; hidden slots go to -200 or 200.
	/// </summary>
	public void Show(bool show)
	{
		isShow = show;
        float delay = 0.2f;
		if (isShow)
        {
            // 등장
            if (hide_direction == HideDirection.Left)
            {
                // 왼쪽에서 나타나기
                for (int i = 1; i < card_slots.Length; i++)
                {
                    UICardSlot card = card_slots[i];
                    card.SetShown();
                    delay += 0.2f;
                    LeanTween.moveLocalX(card.gameObject, 44f, 1f).setEase(LeanTweenType.easeInOutSine).setDelay(delay);
                }
            }
            else if (hide_direction == HideDirection.Right)
            {
                // 오른쪽에서 나타나기
                for (int i = 1; i < card_slots.Length; i++)
                {
                    UICardSlot card = card_slots[i];
                    card.SetShown();
                    delay += 0.2f;
                    LeanTween.moveLocalX(card.gameObject, 54f, 1f).setEase(LeanTweenType.easeInOutSine).setDelay(delay);
                }
            }
        }
        else
        {
            // 사라짐
            if (hide_direction == HideDirection.Left)
            {
                // 왼쪽으로 사라짐
                for (int i = 1; i < this.card_slots.Length; ++i)
                {
                    UICardSlot card = this.card_slots[i];
                    card.SetUnshown();
                    delay += 0.2f;
                    LeanTween.moveLocalX(card.gameObject, -200f, 1f).setEase(LeanTweenType.easeInOutSine).setDelay(delay);
                }
            }
            else if (hide_direction == HideDirection.Right)
            {
                // 오른쪽으로 사라짐
                for (int i = 1; i < this.card_slots.Length; ++i)
                {
                    UICardSlot card = this.card_slots[i];
                    card.SetUnshown();
                    delay += 0.2f;
                    LeanTween.moveLocalX(card.gameObject, 200f, 1f).setEase(LeanTweenType.easeInOutSine).setDelay(delay);
                }
            }
        }
	}

    /// <summary>
    /// Adds a short-lived UIRegisteredCard under this panel that shows the card in its grade frame,
    /// then slides it toward this player's side, where it destroys itself. A null cardinfo spawns
    /// nothing.
    /// </summary>
    void ShowRegisterCard(CardInfo cardinfo, int grade)
    {
        if (cardinfo != null)
        {
            var instance = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("UIRegisteredCard"));
            var registered_card = instance.GetComponent<UIRegisteredCard>();
            registered_card.SetCardInfo(cardinfo, grade);
            if (hide_direction == HideDirection.Right)
            {
                registered_card.GoRight();
            }
            else
            {
                registered_card.GoLeft();
            }
        }
    }

    /// <summary>
    /// Steps back and slides the matching element off to x -200 on the left side or 200 otherwise.
    /// The mapping is: Item goes to None and moves the portrait away; SkillCard1 goes to Igras and
    /// clears slot 0; SkillCard2 goes to Item and clears slot 1; and so on up to Finish, which goes
    /// to SkillCard4 and clears slot 5. From SkillCard2 onward the slot below the cleared one is
    /// shown again. From None or Igras nothing changes.
    /// </summary>
    public void SetCancelStep()
    {
        switch (this.step)
        {
            case GlobalDefines.eRegisterCardStep.Item:
                LeanTween.moveLocalX(this.texture_igras.gameObject, (hide_direction == HideDirection.Left ? -200 : 200), 1f).setEase(LeanTweenType.easeInOutSine);
                this.step = GlobalDefines.eRegisterCardStep.None;
                break;
            case GlobalDefines.eRegisterCardStep.SkillCard1:
                LeanTween.moveLocalX(this.card_slots[0].gameObject, (hide_direction == HideDirection.Left ? -200 : 200), 1f).setEase(LeanTweenType.easeInOutSine);
                this.card_slots[0].SetShown();
                this.SetSlot(0, null);
                this.step = GlobalDefines.eRegisterCardStep.Igras;
                break;
            case GlobalDefines.eRegisterCardStep.SkillCard2:
                this.SetSlot(1, null);
                LeanTween.moveLocalX(this.card_slots[1].gameObject, (hide_direction == HideDirection.Left ? -200 : 200), 1f).setEase(LeanTweenType.easeInOutSine);
                this.card_slots[0].SetShown();
                this.step = GlobalDefines.eRegisterCardStep.Item;
                break;
            case GlobalDefines.eRegisterCardStep.SkillCard3:
                this.SetSlot(2, null);
                LeanTween.moveLocalX(this.card_slots[2].gameObject, (hide_direction == HideDirection.Left ? -200 : 200), 1f).setEase(LeanTweenType.easeInOutSine);
                this.card_slots[1].SetShown();
                this.step = GlobalDefines.eRegisterCardStep.SkillCard1;
                break;
            case GlobalDefines.eRegisterCardStep.SkillCard4:
                this.SetSlot(3, null);
                LeanTween.moveLocalX(this.card_slots[3].gameObject, (hide_direction == HideDirection.Left ? -200 : 200), 1f).setEase(LeanTweenType.easeInOutSine);
                this.card_slots[2].SetShown();
                this.step = GlobalDefines.eRegisterCardStep.SkillCard2;
                break;
            case GlobalDefines.eRegisterCardStep.SkillCard5:
                this.SetSlot(4, null);
                LeanTween.moveLocalX(this.card_slots[4].gameObject, (hide_direction == HideDirection.Left ? -200 : 200), 1f).setEase(LeanTweenType.easeInOutSine);
                this.card_slots[3].SetShown();
                this.step = GlobalDefines.eRegisterCardStep.SkillCard3;
                break;
            case GlobalDefines.eRegisterCardStep.Finish:
                this.SetSlot(5, null);
                LeanTween.moveLocalX(this.card_slots[5].gameObject, (hide_direction == HideDirection.Left ? -200 : 200), 1f).setEase(LeanTweenType.easeInOutSine);
                this.card_slots[4].SetShown();
                this.step = GlobalDefines.eRegisterCardStep.SkillCard4;
                break;
        }
    }

	/// <summary>
	/// Registers cardinfo for the current step and returns the new step. Each registering case
	/// looks up the card's grade in the table for that step (Igras, Item or Skill) to frame the
	/// popup, and uses grade 3 when cardinfo is null. A null card still advances the step, but no
	/// slot is moved or shown.
	/// </summary>
	public GlobalDefines.eRegisterCardStep SetNextStep(CardInfo cardinfo = null)
	{
        UnityEngine.Debug.Log("BattleManager.Instance.max_card_slot " + BattleManager.Instance.max_card_slot);
		switch (this.step) {
		
		case GlobalDefines.eRegisterCardStep.None:
			this.step = GlobalDefines.eRegisterCardStep.Igras;
			break;

		// This case updates only the portrait; igras_key and igras_use_in_inventory stay as
		// SetIgras left them.
		case GlobalDefines.eRegisterCardStep.Igras:
			CYVATIX.TBL.Table_Igras.Data.Values tableIgras = (cardinfo != null) ? CYVATIX.TBL.Table_Igras.Data.GetItem (cardinfo._tableKey) : null;
            this.ShowRegisterCard(cardinfo, tableIgras != null ? tableIgras._grade : 3);

            if (cardinfo != null)
            {
				this.texture_igras.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasPortrait(CYVATIX.TBL.Table_Igras.Data.GetItem(cardinfo._tableKey)._icon);
            }
            else
            {
                Debug.LogError("WHERE A CARDINFO IS");
            }
			// Runs after either branch, so a null card logs both errors unless an earlier portrait
			// is still assigned.
			if (this.texture_igras.mainTexture == null)
            {
				Debug.LogError("WHERE A TEXTURE");
			}
			this.step = GlobalDefines.eRegisterCardStep.Item;
			break;

		case GlobalDefines.eRegisterCardStep.Item:
			CYVATIX.TBL.Table_Item.Data.Values tableItem = (cardinfo != null) ? CYVATIX.TBL.Table_Item.Data.GetItem(cardinfo._tableKey) : null;
            this.ShowRegisterCard(cardinfo, tableItem != null ? tableItem._grade : 3);
			if (cardinfo != null) {
				LeanTween.moveLocalX(card_slots[0].gameObject, (hide_direction == HideDirection.Left ? 44f : 54f), 1f).setEase(LeanTweenType.easeInOutSine);
				this.card_slots [0].SetShown ();
			}
            // Only this case reads max_card_slot. When it is zero, all five skill steps are
            // skipped and the step goes from Item straight to Finish. Otherwise the skill steps
            // below always run on to SkillCard5 and then Finish.
            if (BattleManager.Instance.max_card_slot == 0)
            {
                this.step = GlobalDefines.eRegisterCardStep.Finish;
            }
            else
            {
                this.step = GlobalDefines.eRegisterCardStep.SkillCard1;
            }
            break;

        // max_card_slot이 여기서부터 유효함
        case GlobalDefines.eRegisterCardStep.SkillCard1:
		{
			// Every skill step N follows the same pattern: show the popup, slide slot N in to
			// local x 44 on either side, switch off the delete button on slot N-1, show slot N and
			// move to step N+1. For example, SkillCard3 moves slot 3 in, turns off slot 2's delete
			// button and sets the step to SkillCard4.
			CYVATIX.TBL.Table_Skill.Data.Values table = (cardinfo != null) ? CYVATIX.TBL.Table_Skill.Data.GetItem (cardinfo._tableKey) : null;
            this.ShowRegisterCard(cardinfo, table != null ? table._grade : 3);
			if (cardinfo != null) {
				LeanTween.moveLocalX(card_slots[1].gameObject, 44f, 1f).setEase(LeanTweenType.easeInOutSine);
				this.card_slots [0].SetEnableDeleteButton (false);
				this.card_slots [1].SetShown ();
			}
			this.step = GlobalDefines.eRegisterCardStep.SkillCard2;
			break;
		}
		case GlobalDefines.eRegisterCardStep.SkillCard2:
		{
			CYVATIX.TBL.Table_Skill.Data.Values table = (cardinfo != null) ? CYVATIX.TBL.Table_Skill.Data.GetItem (cardinfo._tableKey) : null;
            this.ShowRegisterCard(cardinfo, table != null ? table._grade : 3);
			if (cardinfo != null) {
				LeanTween.moveLocalX(card_slots[2].gameObject, 44f, 1f).setEase(LeanTweenType.easeInOutSine);
				this.card_slots [1].SetEnableDeleteButton (false);
				this.card_slots [2].SetShown ();
			}
			this.step = GlobalDefines.eRegisterCardStep.SkillCard3;
			break;
		}
		case GlobalDefines.eRegisterCardStep.SkillCard3:
		{
			CYVATIX.TBL.Table_Skill.Data.Values table = (cardinfo != null) ? CYVATIX.TBL.Table_Skill.Data.GetItem (cardinfo._tableKey) : null;
            this.ShowRegisterCard(cardinfo, table != null ? table._grade : 3);
			if (cardinfo != null) {
				LeanTween.moveLocalX(card_slots[3].gameObject, 44f, 1f).setEase(LeanTweenType.easeInOutSine);
				this.card_slots [2].SetEnableDeleteButton (false);
				this.card_slots [3].SetShown ();
			}
			this.step = GlobalDefines.eRegisterCardStep.SkillCard4;
			break;
		}
		case GlobalDefines.eRegisterCardStep.SkillCard4:
		{
			CYVATIX.TBL.Table_Skill.Data.Values table = (cardinfo != null) ? CYVATIX.TBL.Table_Skill.Data.GetItem (cardinfo._tableKey) : null;
            this.ShowRegisterCard(cardinfo, table != null ? table._grade : 3);
			if (cardinfo != null) {
				LeanTween.moveLocalX(card_slots[4].gameObject, 44f, 1f).setEase(LeanTweenType.easeInOutSine);
				this.card_slots [3].SetEnableDeleteButton (false);
				this.card_slots [4].SetShown ();
			}
			this.step = GlobalDefines.eRegisterCardStep.SkillCard5;
			break;
		}
		case GlobalDefines.eRegisterCardStep.SkillCard5:
		{
			CYVATIX.TBL.Table_Skill.Data.Values table = (cardinfo != null) ? CYVATIX.TBL.Table_Skill.Data.GetItem (cardinfo._tableKey) : null;
            this.ShowRegisterCard(cardinfo, table != null ? table._grade : 3);
			if (cardinfo != null) {
				LeanTween.moveLocalX(card_slots[5].gameObject, 44f, 1f).setEase(LeanTweenType.easeInOutSine);
				this.card_slots [4].SetEnableDeleteButton (false);
				this.card_slots [5].SetShown ();
			}
			this.step = GlobalDefines.eRegisterCardStep.Finish;
			break;
		}
		// Repeated calls at Finish only switch off the last slot's delete button and keep
		// returning Finish.
		case GlobalDefines.eRegisterCardStep.Finish:
			this.card_slots [5].SetEnableDeleteButton (false);
			break;
		}

		return this.step;
	}

    public void SetHeadString(string head_text)
    {
        this.head_text = head_text;
    }

    public string GetHeadString()
    {
        return this.head_text;
    }

    /// <summary>
    /// Builds the prompt as the head text followed by the string-table entry for the step. None
    /// gives an empty string, without the head text.
    /// </summary>
    public string GetCurrentStepDesc()
    {
        switch (this.step)
		{
		case GlobalDefines.eRegisterCardStep.Igras:
			return this.head_text + TableManager.GetString (113);
		case GlobalDefines.eRegisterCardStep.Item:
            return this.head_text + TableManager.GetString(216);
		case GlobalDefines.eRegisterCardStep.SkillCard1:
			return this.head_text + TableManager.GetString (114);
		case GlobalDefines.eRegisterCardStep.SkillCard2:
			return this.head_text + TableManager.GetString (115);
		case GlobalDefines.eRegisterCardStep.SkillCard3:
			return this.head_text + TableManager.GetString (116);
		case GlobalDefines.eRegisterCardStep.SkillCard4:
			return this.head_text + TableManager.GetString (117);
		case GlobalDefines.eRegisterCardStep.SkillCard5:
			return this.head_text + TableManager.GetString (118);
		case GlobalDefines.eRegisterCardStep.Finish:
			return this.head_text + TableManager.GetString (119);
		}

		return string.Empty;
	}

	/// <summary>
	/// All five skill steps share one button label; Item has its own label, and None gives an empty
	/// string.
	/// </summary>
	public string GetCurrentStepButtonString()
	{
		switch (this.step)
		{
		case GlobalDefines.eRegisterCardStep.Igras:
			return TableManager.GetString (120);
            case GlobalDefines.eRegisterCardStep.Item:
                return TableManager.GetString(217);
		case GlobalDefines.eRegisterCardStep.SkillCard1:
		case GlobalDefines.eRegisterCardStep.SkillCard2:
		case GlobalDefines.eRegisterCardStep.SkillCard3:
		case GlobalDefines.eRegisterCardStep.SkillCard4:
		case GlobalDefines.eRegisterCardStep.SkillCard5:
			return TableManager.GetString (121);
		case GlobalDefines.eRegisterCardStep.Finish:
			return TableManager.GetString (106);
		}

		return string.Empty;
	}

	/// <summary>
	/// Handles a delete click from any slot. The clicked slot is not passed on, so the receiver
	/// only learns that a cancel was requested.
	/// </summary>
	private void Clicked_DeleteSlot()
	{
        UnityEngine.Debug.Log("CancelCardProcess " );
        this.CancelCardProcess.Invoke();
    }
}
