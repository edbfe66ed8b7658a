/*
 * Shows an attack-type icon over a fighter. Init hides all four icons, turns on the one that
 * matches the attack type, restarts its tweens and places it by projecting the target's position
 * from the game camera to the HUD camera. When following is set, Update keeps placing it each
 * frame while the target exists. Awake also hides every icon, so a fresh instance shows none until Init runs.
 */
using UnityEngine;
using CYVATIX.TBL;

public class UISkillType : MonoBehaviour
{
    [SerializeField]
    private GameObject _chargeIcon;
    [SerializeField]
    private GameObject _counterIcon;
    [SerializeField]
    private GameObject _evasionIcon;
    [SerializeField]
    private GameObject _rangeChargeIcon;

    /// <summary>
    /// Stored by Init and used only there to pick the icon.
    /// </summary>
    private Table_Enum.eAttType _attType;
    private bool _following;
    private Transform _target;
    private Camera _gameCamera;
    private Camera _hudCamera;

    public void Init(Table_Enum.eAttType attType, bool following, Transform target, Camera gameCamera, Camera hudCamera)
    {
        _attType = attType;
        _following = following;
        _target = target;
        _gameCamera = gameCamera;
        _hudCamera = hudCamera;

        // Without a target the method returns before any reset, so a reused instance keeps the
        // icon it showed last.
        if (_target == null)
        {
            return;
        }

        transform.localScale = Vector3.one;
        transform.position = Vector3.zero;
        transform.localPosition = Vector3.zero;

        // All icons are hidden first because pooled instances are reused, and the previous type's
        // icon may still be active.
        _chargeIcon.SetActive(false);
        _counterIcon.SetActive(false);
        _evasionIcon.SetActive(false);
        _rangeChargeIcon.SetActive(false);

        GameObject go = null;

        // An attack type outside the four listed leaves go null, so no icon is shown and only the
        // positioning runs.
        switch (_attType)
        {
            case Table_Enum.eAttType._Charge:
                go = _chargeIcon;
                break;
            case Table_Enum.eAttType._Counter:
                go = _counterIcon;
                break;
            case Table_Enum.eAttType._Evasion:
                go = _evasionIcon;
                break;
            case Table_Enum.eAttType._RangeCharge:
                go = _rangeChargeIcon;
                break;
        }

        if (go != null)
        {
            go.SetActive(true);
            
            UITweener[] t = go.GetComponents<UITweener>();

            foreach (UITweener item in t)
            {
                item.ResetToBeginning();
                item.PlayForward();
            }
        }

        Update_Position();
    }

    /// <summary>
    /// Starts with every icon hidden, so a new instance shows nothing before Init.
    /// </summary>
    void Awake()
    {
        _chargeIcon.SetActive(false);
        _counterIcon.SetActive(false);
        _evasionIcon.SetActive(false);
        _rangeChargeIcon.SetActive(false);
    }

    void Update()
    {
        if (_following && _target)
        {
            Update_Position();
        }
    }

    private void Update_Position()
    {
        var targetPosition = _target.position;

        // 스페셜 포지션이 존재하면 스페셜 포지션을 사용한다
        var igrasSpecialPosition = _target.GetComponentInChildren<IgrasSpecialPosition>();
        if (igrasSpecialPosition != null)
        {
            targetPosition = igrasSpecialPosition.GetSpecialPos(Table_Enum.eIgrasSpecialPositionType._Stun);
        }

        // Both cameras share viewport coordinates, so the icon keeps the fighter's place on
        // screen. The z value is then set to 0.
        var viewportPoint = _gameCamera.WorldToViewportPoint(targetPosition);
        transform.position = _hudCamera.ViewportToWorldPoint(viewportPoint);
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }
}
