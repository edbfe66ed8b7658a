/*
 * Plays each fighter's summon direction one after another in Igrases order, then broadcasts
 * SummonDirectionFinished and moves to RoundStarting. Exit stops the coroutine, so leaving the
 * state early abandons the remaining summons.
 */
using UnityEngine;
using System.Collections;
using JiniUtilities;

public class BattleState_Summon : FSMState<GlobalDefines.eFSM_Battle_State>
{
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        StartCoroutine(CoSummon());
    }

    public override void Exit()
    {
        base.Exit();

        StopAllCoroutines();
    }

    private IEnumerator CoSummon()
    {        
        foreach (var character in BattleManager.Instance.Igrases)
        {
            // Declared inside the loop so each callback sets only its own fighter's flag; the loop
            // then polls once a frame until SummonDirector calls _eventFinish.
            bool isEnded = false;
            SummonDirector.Instance.StartDirection(character.SummonerTableInfo._key, character.TableInfo._key);
            SummonDirector.Instance._eventFinish = () => { isEnded = true; };
            while (!isEnded)
                yield return null;
        }

        //모두 끝나면 라운드실행으로
        EventSystem.Handler.Broadcast(new EventSystem.Msg.SummonDirectionFinished());
        Fsm.ChangeState(GlobalDefines.eFSM_Battle_State.RoundStarting);
    }
}
