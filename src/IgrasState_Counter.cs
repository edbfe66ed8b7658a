/*
 * Runs a fighter's counter. Only an evader is countered: when it comes out of its dodge and
 * announces its attack (EvasionAttackStarted), this fighter turns to it and plays its own skill,
 * whose hits or grab take the evader down, and the end of that skill returns it to Idle. Against
 * any other skill there is nothing to counter, so the fighter waits in Idle, which takes the hits,
 * grabs and projectiles.
 */
using UnityEngine;


public class IgrasState_Counter : FSMState<GlobalDefines.eFSM_Igras_State>
{
    private Igras _me = null;
    private Igras _enemy = null;
    //==================================================================================================

    // Enter.
    //=====================================================
    public override void Enter(object param1 = null, object param2 = null, object param3 = null)
    {
        base.Enter(param1, param2, param3);

        _me = GetComponent<Igras>();
        _enemy = JiniUtilities.Singleton<BattleManager>.Instance.GetIgras(_me.PlayerType == GlobalDefines.ePlayerType.Player1 ? GlobalDefines.ePlayerType.Player2 : GlobalDefines.ePlayerType.Player1);

        if (_enemy.GetSkillTableInfoInCurRound()._attType != CYVATIX.TBL.Table_Enum.eAttType._Evasion)
        {
            Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
            return;
        }

        EventSystem.Handler.RegListner(this, EventSystem.eType.EvasionAttackStarted);
        EventSystem.Handler.RegListner(this, EventSystem.eType.AnimSkillEnded);
    }

    // On Event.
    //=====================================================
    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        if (msg.Type == EventSystem.eType.EvasionAttackStarted)
        {
            if (((EventSystem.Msg.EvasionAttackStarted)msg).pPlayerType == _enemy.PlayerType)
            {
                _me.transform.eulerAngles = JiniUtilities.NativeSingleton<Terrain>.Instance.GetDirection(_me.transform.position, _enemy.transform.position);

                _me.PlaySkill(_me.GetSkillTableInfoInCurRound());
            }
        }

        else if (msg.Type == EventSystem.eType.AnimSkillEnded)
        {
            if (((EventSystem.Msg.AnimSkillEnded)msg).pPlayerType == _me.PlayerType)
                Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
        }
    }
    //==================================================================================================
}
