/*
 * Returns the first enemy projectile from the current SkillRound that should stop this player's
 * charge, or null if none qualifies. A projectile counts when it is farther from the enemy than
 * this player is, or when its distance to the player is less than the player's _defRange plus the
 * projectile's _attRange plus addRange.
 */
using UnityEngine;
using JiniUtilities;
using CYVATIX.TBL;

public class CollisionChecker : MonoBehaviour
{
    public Projectile GetCollisionProjectile(GlobalDefines.ePlayerType playerType, float addRange = 0)
    {
        Igras self = Singleton<BattleManager>.Instance.GetIgras(playerType);
        Igras enemy = Singleton<BattleManager>.Instance.GetIgras(playerType == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);

        var projectiles = Singleton<BattleManager>.Instance.ProjectileManager.GetProjectiles(enemy.PlayerType);
        foreach (var pj in projectiles)
        {
            if (pj.Round != Singleton<BattleManager>.Instance.SkillRound)
                continue;

            float enemyToSelf_magn = 0, self_to_toPj_magn = 0;

            // 투사체가 플레이어의 위치보다 더 가까우면 돌진 기술 캔슬		
            enemyToSelf_magn = Mathf.Abs((enemy.transform.position - self.transform.position).magnitude);
            self_to_toPj_magn = Mathf.Abs((enemy.transform.position - pj.transform.position).magnitude);
            if (enemyToSelf_magn < self_to_toPj_magn)
                return pj;

			// 돌진 기술 캔슬 (돌진체 - 캐릭터 충돌)
			enemyToSelf_magn = Mathf.Abs((self.transform.position - pj.transform.position).magnitude);
            // For example, _defRange 1, _attRange 0.5 and addRange 0 give a reach of 1.5, so a
            // projectile 1.4 from the player is returned.
            self_to_toPj_magn = self.TableInfo._defRange + pj.TableInfo._attRange + addRange;
            if (enemyToSelf_magn < self_to_toPj_magn)
                return pj;
        }

        return null;
    }
}
