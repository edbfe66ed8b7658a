/*
 * Keeps a living fighter idle while it waits to be hit. It listens for the opponent's final hit
 * and for a grab, and unless its own skill this round is an evasion, it polls every frame for
 * projectiles hitting it. The first hit switches it to a guarding loop that reports each further
 * hit, and the opponent's last projectile knocks it down. With Hp at 0 or below, Enter registers
 * nothing and starts nothing, so the state stays inert.
 */
using System.Collections;

using CYVATIX;


public class IgrasState_Idle : FSMState<GlobalDefines.eFSM_Igras_State>
{
    private Igras _me = null;
    private Igras _enemy = null;
    private CYVATIX.TBL.Table_Skill.Data.Values _mySkillInfo = null;

    // Enter.
    //=====================================================
    public override void Enter(object param1 = null, object param2 = null, object param3 = null)
    {
        base.Enter(param1, param2, param3);

        _me = GetComponent<Igras>();
        _enemy = JiniUtilities.Singleton<BattleManager>.Instance.GetIgras(
            _me.PlayerType == GlobalDefines.ePlayerType.Player1 ? GlobalDefines.ePlayerType.Player2 : GlobalDefines.ePlayerType.Player1);

        // A fighter with no Hp gets no listeners, so it cannot be knocked back or grabbed while
        // idle.
        if (_me.Hp > 0)
        {
            EventSystem.Handler.RegListner(this, EventSystem.eType.AttackHited);
            EventSystem.Handler.RegListner(this, EventSystem.eType.AnimGrabEnemy);

            _mySkillInfo = _me.GetSkillTableInfoInCurRound();

            GetComponentInChildren<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.idle);
            
            if(_mySkillInfo == null || _mySkillInfo._attType != CYVATIX.TBL.Table_Enum.eAttType._Evasion)
                StartCoroutine(CheckingProjectileCollision());
        }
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
        if (msg.Type == EventSystem.eType.AttackHited)
        {
            EventSystem.Msg.AttackHited hitMsg = (EventSystem.Msg.AttackHited)msg;

            // Unlike Evasion, any action type qualifies here. Only the opponent's last hit event,
            // such as index 1 of 2, knocks the fighter down, and not in rounds where the opponent
            // grabs.
            if (hitMsg.pAttacker == _enemy.PlayerType
                && _enemy.IsGrabEventInCurRound() == false
                && hitMsg.EventIndex + 1 == hitMsg.EventMax)
                _me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.KnockBack, GlobalDefines.eKnockType.Fall);
        }

        else if (msg.Type == EventSystem.eType.AnimGrabEnemy)
        {
            EventSystem.Msg.AnimGrabEnemy grabMsg = (EventSystem.Msg.AnimGrabEnemy)msg;

            if (grabMsg.pPlayerType == _enemy.PlayerType)
            {
                _me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Grabbed);
            }
        }
    }
    //==================================================================================================

    // Check Method.
    //=====================================================
    private IEnumerator CheckingProjectileCollision()
    {
        Projectile hitedProjectile = null;

        while (true)
        {
            // Polls once per frame. Each hit is broadcast before anything is decided, so listeners
            // see even the hit that ends the state.
            hitedProjectile = JiniUtilities.Singleton<BattleManager>.Instance.CollisionChecker.GetCollisionProjectile(_me.PlayerType, 0.0f);

            if(hitedProjectile != null)
            {
                EventSystem.Handler.Broadcast(new EventSystem.Msg.ProjectileHited(hitedProjectile));

                // The opponent's last projectile ends idling with a fall; any earlier one hands
                // over to the guard loop, and this loop stops.
                if(JiniUtilities.Singleton<BattleManager>.Instance.ProjectileManager.IsLastProjectile(_enemy.PlayerType, hitedProjectile))
                {
                    _me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.KnockBack, GlobalDefines.eKnockType.Fall);
                }

                else
                    StartCoroutine(DefFromProjectile());

                break;
            }

            yield return null;
        }
    }

    private IEnumerator DefFromProjectile()
    {
        // The guard pose stays until the opponent's last projectile hits. Earlier hits are only
        // broadcast, and Exit stops this loop if another state takes over first.
        _me.Animator.PlayAnimation(GlobalDefines.IgrasAnimationType.def);

        while (true)
        {
            Projectile hitedProjectile = JiniUtilities.Singleton<BattleManager>.Instance.CollisionChecker.GetCollisionProjectile(_me.PlayerType, 0.0f);

            if(hitedProjectile != null)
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
