/*
 * Shows a newly registered card as a short-lived popup. SetCardInfo stores the card and grade
 * right after the object is added, and Start runs later, before the first frame update, so those
 * values are in place when it loads the art for the card's type and picks the frame. GoLeft or
 * GoRight waits, slides the popup off screen and destroys it.
 */
using UnityEngine;

public class UIRegisteredCard : MonoBehaviour
{
    [SerializeField]
    private UITexture texture_registered;
    [SerializeField]
    private UISprite sprite_background;
    [SerializeField]
    private UISprite sprite_frame;

    /// <summary>
    /// Null until SetCardInfo is called. In that case Start loads no art and keeps the prefab's
    /// frame sprites.
    /// </summary>
    CardInfo cardinfo;
	int grade = 3;

    void Start()
    {
        if (this.cardinfo != null)
        {
			if (this.cardinfo._cardType == GlobalDefines.eImageTargetType.Igras)
			{
                this.texture_registered.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasBible(CYVATIX.TBL.Table_Igras.Data.GetItem(cardinfo._tableKey)._icon);

            }
			else if (this.cardinfo._cardType == GlobalDefines.eImageTargetType.Item)
			{
                this.texture_registered.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadItemCard(CYVATIX.TBL.Table_Item.Data.GetItem (this.cardinfo._tableKey)._icon);
			}
			else if (this.cardinfo._cardType == GlobalDefines.eImageTargetType.Skill)
			{
                this.texture_registered.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasSkillCard(CYVATIX.TBL.Table_Skill.Data.GetItem(cardinfo._tableKey)._icon);
            }
			this.SetFrame(grade);
        }
	}

    /// <summary>
    /// Grade 5 selects gold and 4 silver; any other value, including the caller's fallback of 3,
    /// selects bronze.
    /// </summary>
    void SetFrame(int grade)
    {
        switch (grade)
        {
            case 5: // gold
                sprite_background.spriteName = "Igras_Gold_Bg";
                sprite_frame.spriteName = "Igras_Gold_Line";
                break;
            case 4: // silver
                sprite_background.spriteName = "Igras_Silver_Bg";
                sprite_frame.spriteName = "Igras_Silver_Line";
                break;
            case 3: // bronze
            default:
                sprite_background.spriteName = "Igras_Bronze_Bg";
                sprite_frame.spriteName = "Igras_Bronze_Line";
                break;
        }
    }

	public void SetCardInfo(CardInfo cardinfo, int grade)
	{
		this.cardinfo = cardinfo;
		this.grade = grade;
	}

	/// <summary>
	/// Waits 1.5 s, slides to local x -1000 over 0.5 s and then destroys the object, so the popup
	/// lives about 2 s. GoRight does the same toward x 1000.
	/// </summary>
	public void GoLeft()
	{
		LeanTween.moveLocalX (gameObject, -1000, 0.5f).setEase (LeanTweenType.easeInOutSine).setDelay (1.5f).setOnComplete (this.DestroySelf);
	}

	public void GoRight()
	{
		LeanTween.moveLocalX (gameObject, 1000, 0.5f).setEase (LeanTweenType.easeInOutSine).setDelay (1.5f).setOnComplete (this.DestroySelf);
	}

	void DestroySelf()
	{
		GameObject.Destroy (gameObject);
	}
}
