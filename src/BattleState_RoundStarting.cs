/*
 * Starts a round by announcing the SkillRound number and arming double damage for any player whose
 * gauge is full. After one second it chooses the next battle state. An endless game at SkillRound
 * 5 is forced into a draw. Otherwise the round is an item round only while IsItemRound is still
 * set and at least one player holds an item.
 */
using UnityEngine;
using System.Collections;
using EventSystem;
using JiniUtilities;

public class BattleState_RoundStarting : FSMState<GlobalDefines.eFSM_Battle_State>
{
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        Handler.Broadcast(new Msg.RoundStarted(BattleManager.Instance.SkillRound));

        Igras[] igrases = BattleManager.Instance.Igrases;
        for (GlobalDefines.ePlayerType type = GlobalDefines.ePlayerType._1; type < GlobalDefines.ePlayerType.Max; ++type)
        {
            Igras igras = igrases[(int)type];

            // Only an exactly full gauge of 1 triggers this; the gauge is spent to 0 here, and
            // RoundEnding turns the flag off again once the gauge is under 1.
            if (igras.DoubleGauge == 1)
            {
                igras.DoubleGauge = 0;
                igras.IsDoubleDamage = true;
                igras.ShowDoubleDamageEffect(true);
            }
        }

        StartCoroutine(ChangeToNextState());
    }


    /// <summary>
    /// Starts the same one-second delayed transition that Enter starts.
    /// </summary>
    void OnUIShowEnded()
    {
        StartCoroutine(ChangeToNextState());
    }



    private IEnumerator ChangeToNextState()
    {
        // WaitForSeconds runs on scaled time, so a slowed time scale lengthens this pause.
        yield return new WaitForSeconds(1f);
        
        if (BattleManager.Instance.SkillRound == 5 && BattleManager.Instance.IsEndlessGame)
        {
            Fsm.ChangeState(GlobalDefines.eFSM_Battle_State.ForceDraw);            
        }
        else
        {
            //Item이 있는지 체크.
            bool haveItem = false;
            Igras[] igrases = BattleManager.Instance.Igrases;
            for (GlobalDefines.ePlayerType type = GlobalDefines.ePlayerType._1; type < GlobalDefines.ePlayerType.Max; ++type)
            {
                if (igrases[(int)type].ItemTableInfo != null)
                {
                    haveItem = true;
                    break;
                }
            }

            if (!haveItem)
                BattleManager.Instance.IsItemRound = false;



            if (BattleManager.Instance.IsItemRound)
                Fsm.ChangeState(GlobalDefines.eFSM_Battle_State.UseItem);
            else
                Fsm.ChangeState(GlobalDefines.eFSM_Battle_State.Battle);
        }        
    }
}
