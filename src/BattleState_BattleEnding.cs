/*
 * Closes out a battle. Enter broadcasts BattleFinished and starts Loop. After one second, Loop
 * sets Victory and Lose from the two fighters' HP; after 2.7 more seconds it stops map focusing,
 * restores a time scale of 1 and broadcasts ShowBattleResult.
 */
using UnityEngine;
using System.Collections;
using JiniUtilities;

public class BattleState_BattleEnding : FSMState<GlobalDefines.eFSM_Battle_State>
{
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleFinished());

        StartCoroutine(Loop());
    }

    IEnumerator Loop()
    {
        Igras[] igrases = Singleton<BattleManager>.Instance.Igrases;

        yield return new WaitForSeconds(1.0f);

        // 강제 무승부 연출에서 체력 0이 되면 그건 강제로 패배시키자
        if (igrases[0].Hp <= 0 && igrases[1].Hp <= 0)
        {
            igrases[0].Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Lose);
            igrases[1].Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Lose);
        }
        else if (igrases[0].Hp > igrases[1].Hp)
        {
            igrases[0].Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Victory);
            igrases[1].Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Lose);
        }
        else if (igrases[0].Hp < igrases[1].Hp)
        {
            igrases[0].Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Lose);
            igrases[1].Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Victory);
        }
        else
        {
            // Equal HP above 0 leaves both fighters' states unchanged and only logs a warning.
            Debug.LogWarning("피 다 깎을때까지 싸우는거 아니었나? 왜 중간에 끝났음??");
        }

        yield return new WaitForSeconds(2.7f);

        Singleton<BattleManager>.Instance.StopMapFocusing();

        Singleton<BattleManager>.Instance.TimeScaler.DefaultTimeScale = 1f;
        Singleton<BattleManager>.Instance.TimeScaler.Set_AtDefalut();

        // A null single_battle_info marks the result as an online battle.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.ShowBattleResult(igrases[0], igrases[1], Singleton<BattleManager>.Instance.single_battle_info == null ? GlobalDefines.eBattleType.Online : GlobalDefines.eBattleType.Single));
    }
}
