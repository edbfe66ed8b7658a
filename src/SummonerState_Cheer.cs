/*
 * Cheer state: plays the cheer animation and turns every frame to face the summoner's own Igras.
 * On BattleFinished it moves to Victory if that Igras still has health, or to Lose otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JiniUtilities;

public class SummonerState_Cheer : FSMState<GlobalDefines.eFSM_Summoner_State>
{
    private Transform _myIgras = null;
    
#region 메서드

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleFinished);
        GetComponentInChildren<SummonerAnimator>().PlayAnimation(GlobalDefines.SummonerAnimationType.Cheer);
        // Caches the Igras transform once on entry, so the facing coroutine and the end-of-battle
        // check both use it.
        _myIgras = Singleton<BattleManager>.Instance.GetIgras(GetComponent<Summoner>().PlayerType).transform;

        StartCoroutine(CoDirection());
    }

    public override void Exit()
    {
        base.Exit();

        StopAllCoroutines();
    }

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        // 배틀 종료 시 아이그라스의 체력이 남아 있으면 승리, 아니면 패배
        if (msg.Type == EventSystem.eType.BattleFinished)
        {
            // Only health above zero counts as a win; exactly 0 or below goes to Lose.
            if (_myIgras.GetComponent<Igras>().Hp > 0)
            {
                Fsm.ChangeState(GlobalDefines.eFSM_Summoner_State.Victory);
            }
            else
            {
                Fsm.ChangeState(GlobalDefines.eFSM_Summoner_State.Lose);
            }
        }
    }

#endregion

#region 코루틴

    private IEnumerator CoDirection()
    {
        while (true)
        {
            // Runs every frame until Exit stops it, so the summoner keeps facing its Igras as it
            // moves.
            transform.localEulerAngles = NativeSingleton<Terrain>.Instance.GetDirection(transform.position, _myIgras.position);
            yield return null;
        }
    }

#endregion
}
