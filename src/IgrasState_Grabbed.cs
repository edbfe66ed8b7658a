/*
 * Holds a fighter while the opponent grabs it. On entry it is attached to the opponent's grab
 * point and plays the grabbed animation. It stays there until the opponent's throw event, which
 * detaches it and sends it into a thrown knock-back. Enter caches the opponent and its
 * current-round skill row, which the attach step reads.
 */
using UnityEngine;


public class IgrasState_Grabbed : FSMState<GlobalDefines.eFSM_Igras_State>
{
    private Igras _me = null;
    private Igras _enemy = null;
    private CYVATIX.TBL.Table_Skill.Data.Values _enemySkillInfo = null;
    // Enter.
    //=====================================================
    public override void Enter(object param1 = null, object param2 = null, object param3 = null)
    {
        base.Enter(param1, param2, param3);

        EventSystem.Handler.RegListner(this, EventSystem.eType.AnimThrowEnemy);

        _me = GetComponent<Igras>();
        _enemy = JiniUtilities.Singleton<BattleManager>.Instance.GetIgras(_me.PlayerType == GlobalDefines.ePlayerType.Player1 ? GlobalDefines.ePlayerType.Player2 : GlobalDefines.ePlayerType.Player1);
        _enemySkillInfo = _enemy.GetSkillTableInfoInCurRound();

        GetComponentInChildren<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.grabbed);


        AttachToEnemy();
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
        if(msg.Type == EventSystem.eType.AnimThrowEnemy)
        {
            EventSystem.Msg.AnimThrowEnemy throwMsg = (EventSystem.Msg.AnimThrowEnemy)msg;

            // Only the opponent's throw releases the fighter. Detaching comes before the state
            // change, so KnockBack starts from the shared parent.
            if(throwMsg.pPlayerType == _enemy.PlayerType)
            {
                DetachToEnemy();

                _me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.KnockBack, GlobalDefines.eKnockType.Thrown);
            }
        }
    }
    //==================================================================================================

    // Method.
    //=====================================================
    private void AttachToEnemy()
    {
        // Offset from this fighter's root to its own grabbed point. Negating it as the local
        // position places that point on the opponent's grab transform, so the fighter moves with
        // the opponent's animation.
        Transform grabbedPoint = _me.GetSpecialTransform(_me.TableInfo._grabbedPosition);
        Vector3 offset = grabbedPoint.position - transform.position;

        Transform grabPoint = _enemy.GetSpecialTransform(_enemySkillInfo._grabPosition);

        transform.parent = grabPoint;
        transform.localPosition = -offset;
    }

    private void DetachToEnemy()
    {
        transform.parent = JiniUtilities.Singleton<BattleManager>.Instance.IgrasParentObj.transform;
        // Clears the rotation inherited while the fighter was parented to the opponent's grab
        // point.
        transform.eulerAngles = Vector3.zero;
    }
    //==================================================================================================
}
