/*
 * Shows the player's owned cards in one scroll list with three tabs: item, skill and igras cards.
 * Each tab handler restyles the tab buttons, clears the grid and fills it from GamePlayer's card
 * tables. It then lays the list out again after a short delay. cur_state records the open tab, so
 * clicking the tab that is already open does nothing. Each row's click opens a details panel above
 * this one. Start opens the igras tab first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVATIX.TBL;
using JiniUtilities;

public class Panel_Inventory : Panel_Base
{
    [SerializeField]
    private UIButton button_item = null;
    [SerializeField]
    private UIButton button_skill = null;
    [SerializeField]
    private UIButton button_igras = null;
    [SerializeField]
    private UIGrid grid = null;
    [SerializeField]
    private UIScrollView scrollview = null;
    /// <summary>
    /// Open tab: 0 before Start, 1 item, 2 skill, 3 igras.
    /// </summary>
    private int cur_state = 0;
    private Color deselectedColor = new Color(0.8f, 0.8f, 0.8f);

    void Start()
    { 
        Show(true, false);
        // The sound only plays when the argument is null. A boxed false is not null, so the first
        // tab opens silently.
        Click_Igras(false);
    }

    public void Click_Close()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Unity's Destroy only takes effect at the end of the frame, so the children are still under
    /// the grid during this loop. They are also taken out of the grid's list so it stops counting
    /// them.
    /// </summary>
    private void ResetScrollView()
    {
        foreach (Transform tr in this.grid.transform)
        {
            this.grid.RemoveChild(tr);
            Destroy(tr.gameObject);
        }
        this.ResetPositions();
    }

    private void ResetPositions()
    {
        // A running SpringPanel would keep pulling the view toward its old target, so it is
        // removed before the offset and position are reset.
        if (this.scrollview.GetComponent<SpringPanel>())
        {
            Destroy(this.scrollview.GetComponent<SpringPanel>());
        }
        this.scrollview.panel.clipOffset = Vector2.zero;
        // The scroll view always returns to this fixed local position, and it must match where the
        // panel's clip area expects it.
        this.scrollview.transform.localPosition = new Vector3(0, -92f, 0);
        this.grid.Reposition();
        this.scrollview.ResetPosition();      
    }

    public void Click_Item()
    {
        if (cur_state != 1)
        {
            GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);

            cur_state = 1;
            button_item.defaultColor = Color.white;
            button_skill.defaultColor = deselectedColor;
            button_igras.defaultColor = deselectedColor;

            // The selected tab's sprite gets depth 7 and the others 5 and 6, so the active tab
            // draws in front.
            button_igras.GetComponentInChildren<UISprite>().depth = 5;
            button_skill.GetComponentInChildren<UISprite>().depth = 6;
            button_item.GetComponentInChildren<UISprite>().depth = 7;

            ResetScrollView();
            Table_Item.Data.Values[] card = GamePlayer.Instance.ConvertItemCards();
            foreach (var item in card)
            {
                // A card is listed if the player holds at least one copy or it still has time
                // left, so timed cards with a count of zero still appear.
                if (GamePlayer.Instance.GetItemCardCount(item._key) > 0 || GamePlayer.Instance.GetItemCard(item._key).remain_time > 0)
                {
                    AddItemCard(item);
                }
            }

            // The layout is deferred by about a frame so the old rows are really destroyed and the
            // new rows exist before the grid repositions.
            this.Invoke("ResetPositions", Time.deltaTime);
        }
    }

    private void AddItemCard(Table_Item.Data.Values item)
    {
        GameObject go = NGUITools.AddChild(this.grid.gameObject, PrefabLoader.GetPrefab("UIInventoryItem"));
        go.GetComponent<UIInventoryItem>().SetItem(item, GamePlayer.Instance.GetItemCard(item._key));
        // The row's click builds a details panel two depth steps above this panel so it covers the
        // list.
        go.GetComponent<UIInventoryItem>().eventClick = (Table_Item.Data.Values card) =>
        {
            GameObject panel = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_CardDetails_Item"));
            panel.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 2;
            panel.GetComponent<Panel_CardDetails_Item>().item = card;
            panel.GetComponent<Panel_CardDetails_Item>().show_close_effect = false;
            panel.GetComponent<Panel_CardDetails_Item>().uiInventoryItem.SetItem(card, GamePlayer.Instance.GetItemCard(card._key));
            panel.GetComponent<Panel_CardDetails_Item>().uiInventoryItem.show_attr = true;
        };
    }

    public void Click_Skill()
    {
        if (cur_state != 2)
        {
            GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);

            cur_state = 2;
            button_item.defaultColor = deselectedColor;
            button_skill.defaultColor = Color.white;
            button_igras.defaultColor = deselectedColor;

            button_igras.GetComponentInChildren<UISprite>().depth = 5;
            button_skill.GetComponentInChildren<UISprite>().depth = 7;
            button_item.GetComponentInChildren<UISprite>().depth = 6;

            ResetScrollView();
            Table_Skill.Data.Values[] card = GamePlayer.Instance.ConvertSkillCards();
            foreach (var item in card)
            {
                // Only skill cards whose _default_card is 0 are candidates; the ownership test
                // below then applies as on the item tab.
                if (item._default_card == 0)
                {
                    if (GamePlayer.Instance.GetSkillCardCount(item._key) > 0 || GamePlayer.Instance.GetSkillCard(item._key).remain_time > 0)
                    {
                        AddSkillCard(item);
                    }
                }                
            }
            
            this.Invoke("ResetPositions", Time.deltaTime);
        }
    }

    private void AddSkillCard(Table_Skill.Data.Values item)
    {
        GameObject go = NGUITools.AddChild(this.grid.gameObject, PrefabLoader.GetPrefab("UIInventorySkill"));
        go.GetComponent<UIInventorySkill>().SetItem(item, GamePlayer.Instance.GetSkillCard(item._key));
        go.GetComponent<UIInventorySkill>().eventClick = (Table_Skill.Data.Values card) =>
        {
            GameObject panel = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_CardDetails_Skill"));
            panel.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 2;
            panel.GetComponent<Panel_CardDetails_Skill>().item = card;
            panel.GetComponent<Panel_CardDetails_Skill>().show_close_effect = false;
            panel.GetComponent<Panel_CardDetails_Skill>().uiInventorySkill.SetItem(card, GamePlayer.Instance.GetSkillCard(card._key));
            panel.GetComponent<Panel_CardDetails_Skill>().uiInventorySkill.show_attack_value = true;
        };
    }

    /// <summary>
    /// click_sound is only checked against null: null plays the button sound, and any other value
    /// stays silent.
    /// </summary>
    public void Click_Igras(object click_sound)
    {
        if (cur_state != 3)
        {
            if(click_sound == null)
                GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f);

            cur_state = 3;
            button_item.defaultColor = deselectedColor;
            button_skill.defaultColor = deselectedColor;
            button_igras.defaultColor = Color.white;

            button_igras.GetComponentInChildren<UISprite>().depth = 7;
            button_skill.GetComponentInChildren<UISprite>().depth = 6;
            button_item.GetComponentInChildren<UISprite>().depth = 5;

            ResetScrollView();
            Table_Igras.Data.Values[] card = GamePlayer.Instance.ConvertCharacterCards();
            // Keys collected here are hidden from the list even when the player owns them.
            List<int> exceptList = new List<int>();
            Table_Igras.Data.Values dup_a1 = TableUtils.FindIgrasByKey(card, 1001);
            Table_Igras.Data.Values dup_b1 = TableUtils.FindIgrasByKey(card, 1050);
            // If card 1001 is held or still timed, card 1050 is hidden. For example, owning 1001
            // and 1050 shows only 1001. If 1001 is absent or not owned, 1050 is listed by the
            // usual rule.
            if (dup_a1 != null)
            {
                if (GamePlayer.Instance.GetIgrasCardCount(dup_a1._key) > 0 || GamePlayer.Instance.GetIgrasCard(dup_a1._key).remain_time > 0)
                {
                    if (dup_b1 != null)
                    {
                        exceptList.Add(dup_b1._key);
                    }
                }
            }

            // The same pairing rule runs for 1002 and 1051.
            Table_Igras.Data.Values dup_a2 = TableUtils.FindIgrasByKey(card, 1002);
            Table_Igras.Data.Values dup_b2 = TableUtils.FindIgrasByKey(card, 1051);
            if (dup_a2 != null)
            {
                if (GamePlayer.Instance.GetIgrasCardCount(dup_a2._key) > 0 || GamePlayer.Instance.GetIgrasCard(dup_a2._key).remain_time > 0)
                {
                    if (dup_b2 != null)
                    {
                        exceptList.Add(dup_b2._key);
                    }
                }
            }

            foreach (var item in card)
            {
                // Cards whose _default_card is 1 are always listed, even with no copies. The
                // others need a count or remaining time, and then the except list can still drop
                // them.
                if (item._default_card == 1 || GamePlayer.Instance.GetIgrasCardCount(item._key) > 0 || GamePlayer.Instance.GetIgrasCard(item._key).remain_time > 0)
                {
                    if (exceptList.Contains(item._key))
                        continue;
                    AddIgrasCard(item);
                }
            }

            this.Invoke("ResetPositions", Time.deltaTime);
        } 
    }

    private void AddIgrasCard(Table_Igras.Data.Values item)
    {
        GameObject go = NGUITools.AddChild(this.grid.gameObject, PrefabLoader.GetPrefab("UIInventoryIgras"));
        go.GetComponent<UIInventoryIgras>().SetItem(item, GamePlayer.Instance.GetIgrasCard(item._key));
        // The details panel is filled from the row's own entry captured here, and its quantity
        // display is turned off.
        go.GetComponent<UIInventoryIgras>().eventClick = (Table_Igras.Data.Values card) =>
        {
            GameObject panel = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_CardDetails_Igras"));
            panel.GetComponent<UIPanel>().depth = this.GetComponent<UIPanel>().depth + 2;
            panel.GetComponent<Panel_CardDetails_Igras>().show_quantity = false;
            panel.GetComponent<Panel_CardDetails_Igras>().show_close_effect = false;
            panel.GetComponent<Panel_CardDetails_Igras>().item = item;
        };
    }
}
