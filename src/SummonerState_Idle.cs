/*
 * Idle state: plays the idle animation and switches to Move when SummonDirectionFinished arrives.
 */
using UnityEngine;

public class SummonerState_Idle : FSMState<GlobalDefines.eFSM_Summoner_State>
{
    #region 메서드

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        // Registering on entry means the event is handled only while Idle is current.
        EventSystem.Handler.RegListner(this, EventSystem.eType.SummonDirectionFinished);
        GetComponentInChildren<SummonerAnimator>().PlayAnimation(GlobalDefines.SummonerAnimationType.idle);
    }

    public override void Exit()
    {
        base.Exit();

        StopAllCoroutines();
    }

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        // 소환 연출이 끝나면 이동으로 변경
        if (msg.Type == EventSystem.eType.SummonDirectionFinished)
        {
            Fsm.ChangeState(GlobalDefines.eFSM_Summoner_State.Move);
        }
    }

    #endregion
}
