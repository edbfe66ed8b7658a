/*
 * Shows one card entry in a selectable list. SetCard stores the data, texts, texture, frame type
 * and click handler, and Start later copies them into the labels, texture and frame sprites, so
 * SetCard must run before the object's Start. A click plays the select sound and passes this item
 * to the handler. The handler can read back the untyped payload through GetCardObject.
 */
using System;
using UnityEngine;

public class UISingleBattleCardItem : MonoBehaviour
{
    [SerializeField]
    private UILabel label_card_name;
    [SerializeField]
    private UILabel label_card_count;
    [SerializeField]
    private UILabel label_card_timelimit;
    [SerializeField]
    private UITexture texture_card;
    [SerializeField]
    private UISprite sprite_timer;
    [SerializeField]
    private UISprite sprite_background;
    [SerializeField]
    private UISprite sprite_frame;

    /// <summary>
    /// Opaque payload that GetCardObject returns unchanged; this class never reads it.
    /// </summary>
    private object card_data;
    private string card_name;
    private string card_count;
    private string card_timelimit;
    private Texture card_texture;
    private GlobalDefines.eCardFrameType card_frame_type;
    System.Action<UISingleBattleCardItem> eventClick;

    void Start()
    {
        this.SetFrame(this.card_frame_type);

        this.label_card_name.text = this.card_name;
        this.label_card_timelimit.text = this.card_timelimit;
        // The time-limit label is always disabled, even though its text is set above.
        this.label_card_timelimit.enabled = false;

        // A non-empty time limit replaces the count: the timer sprite shows and the count label is
        // hidden. Otherwise the timer sprite is hidden and the count text is shown.
        if (!string.IsNullOrEmpty(this.card_timelimit))
        {
            this.sprite_timer.enabled = true;
            this.label_card_count.enabled = false;
        }
        else
        {
            this.sprite_timer.enabled = false;
            this.label_card_count.text = this.card_count;
        }

        this.texture_card.mainTexture = this.card_texture;
    }

    public void SetCard(object card_data, string card_name, string card_count, string card_timelimit, Texture card_texture, GlobalDefines.eCardFrameType card_frame_type, Action<UISingleBattleCardItem> eventClick)
    {
        this.card_data = card_data;
        this.card_name = card_name;
        // A count of "0" is blanked, so the label shows nothing rather than a zero.
        if (card_count == "0")
        {
            card_count = string.Empty;
        }
        this.card_count = card_count;
        this.card_timelimit = card_timelimit;
        this.card_texture = card_texture;
        this.card_frame_type = card_frame_type;

        this.eventClick = eventClick;
    }

    /// <summary>
    /// Frame types other than Bronze, Silver and Gold leave the prefab's sprites unchanged.
    /// </summary>
    void SetFrame(GlobalDefines.eCardFrameType type)
    {
        switch (type)
        {
            case GlobalDefines.eCardFrameType.Bronze:
                sprite_background.spriteName = "Igras_Bronze_Bg";
                sprite_frame.spriteName = "Igras_Bronze_Line";
                break;
            case GlobalDefines.eCardFrameType.Silver:
                sprite_background.spriteName = "Igras_Silver_Bg";
                sprite_frame.spriteName = "Igras_Silver_Line";
                break;
            case GlobalDefines.eCardFrameType.Gold:
                sprite_background.spriteName = "Igras_Gold_Bg";
                sprite_frame.spriteName = "Igras_Gold_Line";
                break;
        }
    }

	/// <summary>
	/// eventClick must have been set through SetCard before the first click.
	/// </summary>
	public void Click_Item()
	{
		GameSoundManager.Instance.PlaySFX (GameSoundManager.GameSound.snd_ui_selectcard);

		eventClick.Invoke (this);
	}

    public object GetCardObject()
    {
        return this.card_data;
    }
}
