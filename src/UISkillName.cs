/*
 * Shows a skill-name image over a fighter on the HUD. Init loads the image, restarts its tweens
 * and places it by projecting the target's world position through the game camera onto the HUD
 * camera. When following is set, Update repeats that placement every frame while the target exists.
 */
using UnityEngine;
using CYVATIX.TBL;
using JiniUtilities;

public class UISkillName : MonoBehaviour
{
    [SerializeField]
    private UITexture _texture;

    private bool _following;
    private Transform _target;
    private Camera _gameCamera;
    private Camera _hudCamera;

    public void Init(string iconName, bool following, Transform target, Camera gameCamera, Camera hudCamera)
    {
        _following = following;
        _target = target;
        _gameCamera = gameCamera;
        _hudCamera = hudCamera;

        // With no target the method returns early, so a reused instance keeps its old texture and
        // position.
        if (_target == null)
        {
            return;
        }

        transform.localScale = Vector3.one;
        transform.position = Vector3.zero;
        transform.localPosition = Vector3.zero;

        _texture.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadSkillName(iconName);

        // Restarts every tween on the texture, so a reused instance plays its animation again from
        // the beginning.
        UITweener[] t = _texture.gameObject.GetComponents<UITweener>();

        foreach (UITweener item in t)
        {
            item.ResetToBeginning();
            item.PlayForward();
        }

        Update_Position();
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
        // The stun anchor is the point used whenever the fighter has an IgrasSpecialPosition.
        if (igrasSpecialPosition != null)
        {
            targetPosition = igrasSpecialPosition.GetSpecialPos(Table_Enum.eIgrasSpecialPositionType._Stun);
        }

        // Both cameras share viewport coordinates, so the popup keeps the fighter's place on
        // screen. The z value is then flattened to 0.
        var viewportPoint = _gameCamera.WorldToViewportPoint(targetPosition);
        transform.position = _hudCamera.ViewportToWorldPoint(viewportPoint);
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }
}
