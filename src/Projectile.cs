/*
 * Moves a thrown projectile in a straight line. Init reads its table row, places it at the
 * thrower's fire position facing the thrower's direction, attaches a pooled effect, and starts the
 * Moving coroutine. Each frame the projectile advances along its forward axis. When it leaves the
 * terrain's projectile bounds, it calls the out-of-bounds callback once and stops. Round records
 * the battle's skill round at throw time.
 */
using UnityEngine;
using System.Collections;
using JiniUtilities;
using CYVATIX.TBL;

public class Projectile : MonoBehaviour
{
#region 멤버 변수

    private Igras _thrower = null;
    private Table_Projectile.Data.Values _tableInfo = null;
    private Transform _effect = null;
    private System.Action<Projectile> _outBoundaryDelegate = null;
    private int _round = 0;

#endregion

#region 프로퍼티

    public Igras Thrower
    {
        get { return _thrower; }
    }

    public Table_Projectile.Data.Values TableInfo
    {
        get { return _tableInfo; }
    }

    public int Round
    {
        get { return _round; }
    }

#endregion

#region 메서드

    public void Init(Igras thrower, int tableKey, System.Action<Projectile> outBoundaryDelegate)
    {
        _thrower = thrower;
        // Stamped at creation, so the manager can count projectiles by the round in which they
        // were thrown.
        _round = Singleton<BattleManager>.Instance.SkillRound;

        _tableInfo = Table_Projectile.Data.GetItem(tableKey);

        // With no table row, Init returns before placement, the effect, or movement, and the
        // projectile stays at its spawn point.
        if (_tableInfo == null)
        {
            return;
        }

        _outBoundaryDelegate = outBoundaryDelegate;

        // The object is hidden while it is positioned and the effect is attached. It must be
        // active again before StartCoroutine, which Unity refuses on an inactive GameObject.
        gameObject.SetActive(false);

        var firePos = _thrower.GetSpecialPos(_tableInfo._firePosition);
        transform.position = firePos;
        transform.eulerAngles = _thrower.transform.eulerAngles;
        _effect = Singleton<ObjectPools>.Instance.SpawnEffect(_tableInfo._effect, transform, transform.position, transform.eulerAngles, false);

        gameObject.SetActive(true);

        StartCoroutine(Moving());
    }

    public void DespawnEffect()
    {
        Singleton<ObjectPools>.Instance.Despawn(_effect);
    }

#endregion

#region 코루틴

    private IEnumerator Moving()
    {
        while (true)
        {
            // The step is speed times frame time; for example, a speed of 10 at 0.02 seconds per
            // frame moves 0.2 units.
            transform.position += transform.forward * _tableInfo._speed * Time.deltaTime;

            if (!NativeSingleton<Terrain>.Instance.IsInProjectileBounds(transform.position))
            {
                if (_outBoundaryDelegate != null)
                {
                    _outBoundaryDelegate(this);
                }

                // Ends movement after a single callback. The manager then removes the projectile
                // and destroys it one frame later.
                yield break;
            }

            yield return null;
        }
    }

#endregion
}
