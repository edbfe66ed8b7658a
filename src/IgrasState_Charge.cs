/*
 * Runs a fighter's charge: it rushes along its facing at the skill's speed until it touches the
 * opponent, announces the attack (an evading opponent dodges on ChargeAttackStarted) and plays its
 * skill, whose hit events deal the damage. All along it polls for the opponent's projectiles as
 * Idle does, and the last one cancels the charge with a fall. An evading opponent's final hit or
 * grab takes it down too; otherwise the end of its own skill returns it to Idle.
 */
using System.Collections;

using UnityEngine;


public class IgrasState_Charge : FSMState<GlobalDefines.eFSM_Igras_State>
{
    private Igras _me = null;
    private Igras _enemy = null;
    private CYVATIX.TBL.Table_Skill.Data.Values _mySkillInfo = null;
    private CYVATIX.TBL.Table_Skill.Data.Values _enemySkillInfo = null;

    /// <summary>
    /// Position at entry; IsCollision measures how far the fighter has travelled from here.
    /// </summary>
    private Vector3 _startPos = new Vector3(0, 0, 0);
    //==================================================================================================

    // Enter.
    //=====================================================
    public override void Enter(object param1 = null, object param2 = null, object param3 = null)
    {
        base.Enter(param1, param2, param3);

        EventSystem.Handler.RegListner(this, EventSystem.eType.AttackHited);
        EventSystem.Handler.RegListner(this, EventSystem.eType.AnimGrabEnemy);
        EventSystem.Handler.RegListner(this, EventSystem.eType.AnimSkillEnded);

        _me = GetComponent<Igras>();
        _enemy = JiniUtilities.Singleton<BattleManager>.Instance.GetIgras(_me.PlayerType == GlobalDefines.ePlayerType.Player1 ? GlobalDefines.ePlayerType.Player2 : GlobalDefines.ePlayerType.Player1);
        _mySkillInfo = _me.GetSkillTableInfoInCurRound();
        _enemySkillInfo = _enemy.GetSkillTableInfoInCurRound();

        _startPos = transform.position;

        StartCoroutine(ChargeToEnemy());
        StartCoroutine(CheckingProjectileCollision());
    }

    // Exit.
    //=====================================================
    public override void Exit()
    {
        base.Exit();
        StopAllCoroutines();
    }

    // On Event.
    //=====================================================
    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        if (msg.Type == EventSystem.eType.AnimSkillEnded)
        {
            if (((EventSystem.Msg.AnimSkillEnded)msg).pPlayerType == _me.PlayerType)
                Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
        }

        // Only an evader strikes back while this fighter charges. A charging opponent's hits only
        // deal damage, so both skills play out.
        else if (msg.Type == EventSystem.eType.AttackHited)
        {
            EventSystem.Msg.AttackHited hitMsg = (EventSystem.Msg.AttackHited)msg;

            if (hitMsg.pAttacker == _enemy.PlayerType
                && _enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion
                && _enemy.IsGrabEventInCurRound() == false
                && hitMsg.EventIndex + 1 == hitMsg.EventMax)
                _me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.KnockBack, GlobalDefines.eKnockType.Fall);
        }

        else if (msg.Type == EventSystem.eType.AnimGrabEnemy)
        {
            if (((EventSystem.Msg.AnimGrabEnemy)msg).pPlayerType == _enemy.PlayerType
                && _enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion)
                _me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Grabbed);
        }
    }
    //==================================================================================================

    private bool IsCollision()
    {
        // As in Evasion: contact when the fighter has passed the opponent, or when the two are
        // closer than the sum of their defence ranges.
        float travelled = Mathf.Abs((transform.position - _startPos).magnitude);
        float enemyFromStart = Mathf.Abs((_enemy.transform.position - _startPos).magnitude);

        if(travelled > enemyFromStart)
            return true;

        float gapToEnemy = Mathf.Abs((_me.transform.position - _enemy.transform.position).magnitude);
        float contactRange = _me.TableInfo._defRange + _enemy.TableInfo._defRange;

        return gapToEnemy < contactRange;
    }

    private IEnumerator ChargeToEnemy()
    {
        _me.Animator.PlayAnimation(GlobalDefines.IgrasAnimationType.move);

        // The opponent enters its own state after this one in the same frame. Waiting one frame
        // lets an evader hear ChargeAttackStarted even when the two already touch.
        yield return null;

        while (IsCollision() == false)
        {
            transform.position += transform.forward * _mySkillInfo._moveSpeed * Time.deltaTime;
            yield return null;
        }

        EventSystem.Handler.Broadcast(new EventSystem.Msg.ChargeAttackStarted(_me.PlayerType));

        _me.PlaySkill(_mySkillInfo);
    }

    private IEnumerator CheckingProjectileCollision()
    {
        while (true)
        {
            // Each hit is broadcast (it deals damage and removes the projectile); the opponent's
            // last projectile also ends the charge.
            Projectile hitedProjectile = JiniUtilities.Singleton<BattleManager>.Instance.CollisionChecker.GetCollisionProjectile(_me.PlayerType, 0.0f);

            if (hitedProjectile != null)
            {
                EventSystem.Handler.Broadcast(new EventSystem.Msg.ProjectileHited(hitedProjectile));

                if (JiniUtilities.Singleton<BattleManager>.Instance.ProjectileManager.IsLastProjectile(_enemy.PlayerType, hitedProjectile))
                {
                    _me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.KnockBack, GlobalDefines.eKnockType.Fall);
                    break;
                }
            }

            yield return null;
        }
    }
    //==================================================================================================
}
