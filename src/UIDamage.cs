/*
 * Floating damage number over a target. SetDamage stores the value, font choice, target and both
 * cameras. UpdateDamage then sets the font and text, replays the label's tweens and places the
 * number over the target. When following is true, Update repositions it every frame so it tracks a
 * moving target.
 */
using UnityEngine;
using PathologicalGames;

public class UIDamage : MonoBehaviour
{
	[SerializeField]
	private UIFont			font_damage_enemy;
	[SerializeField]
    private UIFont          font_damage_me;
	[SerializeField]
	private UILabel			label_damage;
    public enum DamageFontType
    {
        Enemy,
        Me,
    }
	private DamageFontType type;
	private int damage;

    private bool            following;
    private Transform       target;

    private Camera          gameCamera;
    private Camera          hudCamera;

	// Use this for initialization
	void Start()
	{
	    UpdateDamage();
	}

    void UpdateDamage()
    {
        // Start also calls UpdateDamage, and this early return leaves the object untouched until
        // SetDamage supplies a target.
        if (target == null)
        {
            return;
        }

        transform.localScale = Vector3.one;
        transform.position = Vector3.zero;
        transform.localPosition = Vector3.zero;

        if (type == DamageFontType.Enemy)
        {
            label_damage.bitmapFont = font_damage_enemy;
        }
        else if (type == DamageFontType.Me)
        {
            label_damage.bitmapFont = font_damage_me;
        }
        label_damage.text = damage.ToString();

        var tweeners = label_damage.GetComponents<UITweener>();
        foreach (var t in tweeners)
        {
            // Rewinding before playing makes a reused object animate again from its first frame.
            t.ResetToBeginning();
            t.PlayForward();
        }
        
        UpdatePosition();
    }

    void UpdatePosition()
    {
        Vector3 point = target.position;
        IgrasSpecialPosition found = target.GetComponentInChildren<IgrasSpecialPosition>();
        if (found != null)
        {
            // The stun position of an IgrasSpecialPosition child replaces the target's own
            // position as the anchor.
            point = found.GetSpecialPos(CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Stun);
        }
        // The point goes from the world to the viewport through the game camera, then back to the
        // world through the HUD camera. A creature at screen centre gives viewport (0.5, 0.5) and
        // lands at the HUD's centre, and z is then set to 0.
        Vector3 gamePos = gameCamera.WorldToViewportPoint(point);

        transform.position = hudCamera.ViewportToWorldPoint(gamePos);
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }

    void OnSpawned()
    {
    }

    void Update()
    {
        if (following)
        {
            UpdatePosition();
        }
    }

	public void SetDamage(DamageFontType type, int damage, bool following, Transform target, Camera gameCamera, Camera hudCamera)
	{
        this.type = type;
        this.damage = damage;
        this.following = following;
        this.target = target;

        this.gameCamera = gameCamera;
        this.hudCamera = hudCamera;
        UpdateDamage();
	}
}
