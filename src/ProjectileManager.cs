/*
 * Owns every live projectile. ThrowProjectile creates and tracks projectiles. The out-of-bounds
 * callback and the ProjectileHited event both route through DestroyProjectile, which drops a
 * projectile from the list at once and destroys it a frame later. Separately, a per-player counter
 * records throws since the last RoundStarted and is never lowered when a projectile is removed.
 * IsLastProjectile combines that counter with the live list to decide whether a player's throws
 * for the round are all resolved.
 */
using UnityEngine;
using System.Collections;
using JiniUtilities;
using System.Collections.Generic;

public class ProjectileManager : MonoBehaviour, EventSystem.Listener
{
#region 멤버 변수

    private List<Projectile> _projectiles = new List<Projectile>();
    /// <summary>
    /// Indexed by player type and sized to Max, so Max itself has no slot. It is reset to zero on
    /// RoundStarted and raised in ThrowProjectile.
    /// </summary>
    private int[] _projectileCountInThisTurn = new int[(int)GlobalDefines.ePlayerType.Max];

#endregion

#region 프로퍼티

    public int GetProjectileCountInThisTurn(GlobalDefines.ePlayerType playerType)
    {
        // Max has no slot in the array, so it returns 0 instead of indexing.
        return playerType != GlobalDefines.ePlayerType.Max ? _projectileCountInThisTurn[(int)playerType] : 0;
    }

#endregion

#region 메서드

    private void Awake()
    {
        EventSystem.Handler.RegListner(this, EventSystem.eType.RoundStarted);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ProjectileHited);
    }

    private void OnDestroy()
    {
        EventSystem.Handler.RemoveListner(this);
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        // 라운드 시작 -> 해당 라운드에서 발사한 발사체 개수 초기화
        if (msg.Type == EventSystem.eType.RoundStarted)
        {
            // Clears each player's counter from _1 up to, but not including, Max.
            for (GlobalDefines.ePlayerType n = GlobalDefines.ePlayerType._1; n < GlobalDefines.ePlayerType.Max; n++)
            {
                _projectileCountInThisTurn[(int)n] = 0;
            }
        }
        // 발사체 타격 -> 발사체 삭제
        else if (msg.Type == EventSystem.eType.ProjectileHited)
        {
            // Assumes the message really is a ProjectileHited. A projectile that was already
            // removed is simply not found by DestroyProjectile.
            var projectileHitedMsg = msg as EventSystem.Msg.ProjectileHited;
            DestroyProjectile(projectileHitedMsg.pProjectile);
        }
    }

    /// <summary>
    /// 해당 라운드에 발사한 발사체 개수 얻기
    /// </summary>
    /// <param name="thrower"> 플레이어 종류 </param>
    /// <returns></returns>
    public int NumOfProjectilesInCurRound(GlobalDefines.ePlayerType thrower)
    {
        int result = 0;

        // Counts only projectiles still in the list whose Round matches the current skill round;
        // already destroyed ones do not count. Passing Max counts every player.
        for (int n = 0; n < _projectiles.Count; n++)
        {
            if (_projectiles[n].Round == Singleton<BattleManager>.Instance.SkillRound)
            {
                if (thrower == GlobalDefines.ePlayerType.Max || _projectiles[n].Thrower.PlayerType == thrower)
                {
                    result++;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 해당 플레이어가 던진 발사체 List 얻기
    /// </summary>
    /// <param name="thrower"></param>
    /// <returns> 인자가 Max면 모든 발사체 </returns>
    public System.Collections.ObjectModel.ReadOnlyCollection<Projectile> GetProjectiles(GlobalDefines.ePlayerType thrower)
    {
        if (thrower == GlobalDefines.ePlayerType.Max)
        {
            // For Max, returns a live read-only view of the internal list, so later throws and
            // removals show through it. For a single player, it returns a snapshot.
            return _projectiles.AsReadOnly();
        }

        List<Projectile> result = new List<Projectile>();

        for (int n = 0; n < _projectiles.Count; n++)
        {
            if (_projectiles[n].Thrower.PlayerType == thrower)
            {
                result.Add(_projectiles[n]);
            }
        }

        return result.AsReadOnly();
    }

    /// <summary>
    /// 마지막 발사체 ?
    /// </summary>
    /// <param name="thrower"></param>
    /// <param name="projectile"></param>
    /// <returns></returns>
    public bool IsLastProjectile(GlobalDefines.ePlayerType thrower, Projectile projectile)
    {
        int projectileCount = GetProjectileCountInThisTurn(thrower);
        int maxProjectileCount = Singleton<BattleManager>.Instance.GetIgras(thrower).GetThrowCountInCurRound();

        // While the player has thrown fewer projectiles this round than its throw count allows,
        // more are still to come. For example, 2 thrown of 3 allowed returns false.
        if (projectileCount < maxProjectileCount)
        {
            return false;
        }

        List<Projectile> throwerProjectiles = new List<Projectile>();

        for (int n = 0; n < _projectiles.Count; n++)
        {
            if (_projectiles[n].Thrower.PlayerType == thrower)
            {
                throwerProjectiles.Add(_projectiles[n]);
            }
        }

        // Once all throws are made, this is the last projectile if the player has none left in
        // flight, or only the one passed in. For example, 3 of 3 thrown with just p still in
        // flight returns true for p.
        if (throwerProjectiles.Count == 0 || (throwerProjectiles.Count == 1 && throwerProjectiles[0] == projectile))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 발사체 던지기
    /// </summary>
    /// <param name="thrower"> 스킬 사용한 플레이어 </param>
    /// <param name="tableKey"> 발사체 테이블 키 </param>
    public void ThrowProjectile(Igras thrower, int tableKey)
    {
        if (thrower == null || thrower.PlayerType == GlobalDefines.ePlayerType.Max)
        {
            Debug.LogError("ThrowProjectile Error");
            return;
        }

        // Named after the current list size, so names can repeat once earlier projectiles have
        // been removed.
        GameObject projectileObject = new GameObject(string.Format("projectile_{0}", _projectiles.Count));
        projectileObject.transform.parent = this.transform;
        projectileObject.transform.localPosition = Vector3.zero;
        projectileObject.transform.localEulerAngles = Vector3.zero;
        projectileObject.transform.localScale = Vector3.zero;

        Projectile projectile = projectileObject.AddComponent<Projectile>();
        // Init passes OnOutBoundary as the callback. The projectile enters the list and the
        // per-turn counter only after Init returns.
        projectile.Init(thrower, tableKey, OnOutBoundary);

        _projectiles.Add(projectile);
        _projectileCountInThisTurn[(int)thrower.PlayerType]++;
    }

    // 발사체 빗나감
    private void OnOutBoundary(Projectile projectile)
    {
        DestroyProjectile(projectile);
    }

    // 발사체 삭제 & 벡터에서 제거
    private void DestroyProjectile(Projectile projectile)
    {
        for (int n = 0; n < _projectiles.Count; n++)
        {
            if (_projectiles[n] == projectile)
            {
                // The list entry is removed now, so counts and lookups stop seeing it right away.
                // The GameObject and its effect live until the next frame. A second call for the
                // same projectile finds nothing, so it is never destroyed twice.
                StartCoroutine(DestroyProjectileDelayOneFrame(projectile));
                _projectiles.RemoveAt(n);
                break;
            }
        }
    }

    private IEnumerator DestroyProjectileDelayOneFrame(Projectile projectile)
    {
        yield return null;
        projectile.DespawnEffect();
        DestroyImmediate(projectile.gameObject);
    }

#endregion
}
