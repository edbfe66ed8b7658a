/*
 * Closes a battle round by recording the result of the two players' skill types, clearing spent
 * double damage and turning both fighters to face each other, then picking the next battle state.
 * If either fighter is at 0 HP or below, the battle goes to BattleEnding. Otherwise it goes back
 * to RoundStarting. An item round is not counted as a skill round, so only non-item rounds raise
 * SkillRound and count down buff turns. The round result is recorded first, before any state
 * change.
 */
using UnityEngine;
using JiniUtilities;


public class BattleState_RoundEnding : FSMState<GlobalDefines.eFSM_Battle_State>
{
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        //결과
        AddRoundResut();

        Igras[] igrases = BattleManager.Instance.Igrases;
        // Walks each player index from _1 up to Max and pairs it with the other player as its
        // enemy; the ternary picks _2 for _1 and _1 for any other index.
        for (GlobalDefines.ePlayerType type = GlobalDefines.ePlayerType._1; type < GlobalDefines.ePlayerType.Max; ++type)
        {
            Igras igras = igrases[(int)type];
            Igras enemyIgras = igrases[(int)(type == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1)];

            //double 게이지 체크
            if (igras.DoubleGauge < 1f)
            {
                // RoundStarting zeroes the gauge when it turns double damage on, so the flag
                // survives here only if the gauge has refilled to at least 1 during the round.
                igras.IsDoubleDamage = false;
                igras.ShowDoubleDamageEffect(false);
            }
            //방향 돌림
            igras.transform.eulerAngles = NativeSingleton<Terrain>.Instance.GetDirection(igras.transform.position, enemyIgras.transform.position);
        }        

        // Checked after the facing loop, so both fighters are turned even when the battle ends; a
        // knockout leaves SkillRound, IsItemRound and buff turns unchanged.
        if (igrases[(int)GlobalDefines.ePlayerType._1].Hp <= 0
            || igrases[(int)GlobalDefines.ePlayerType._2].Hp <= 0)
        {
            Fsm.ChangeState(GlobalDefines.eFSM_Battle_State.BattleEnding);
            return;
        }

        //Reset
        if (BattleManager.Instance.IsItemRound)
            BattleManager.Instance.IsItemRound = false;
        else
        {
            // Only a skill round advances SkillRound and counts down buffs; an item round just
            // clears its flag, so SkillRound 3 followed by an item round is still 3 when the next
            // round starts.
            BattleManager.Instance.SkillRound++;
            for (int i = 0; i < igrases.Length; ++i)
                igrases[i].Buffs.reduceBuffTurns();
        }

        Fsm.ChangeState(GlobalDefines.eFSM_Battle_State.RoundStarting);
    }

    /// <summary>
    /// Builds the round result from the skill each player used this round; nothing is recorded when
    /// neither player has one.
    /// </summary>
    private void AddRoundResut()
    {
        Igras igras_1 = BattleManager.Instance.GetIgras(GlobalDefines.ePlayerType._1);
        Igras igras_2 = BattleManager.Instance.GetIgras(GlobalDefines.ePlayerType._2);

        CYVATIX.TBL.Table_Skill.Data.Values info_skill_1 = igras_1.GetSkillTableInfoInCurRound();
        CYVATIX.TBL.Table_Skill.Data.Values info_skill_2 = igras_2.GetSkillTableInfoInCurRound();

        if (info_skill_1 == null && info_skill_2 == null)
            return;

        RoundResult newRoundResult = new RoundResult();
        BattleManager.Instance.AddRoundResult(newRoundResult);

        if (info_skill_1 != null && info_skill_2 != null)
        {
            // Matchups: the same type draws, Charge beats Counter, Evasion and RangeCharge beat
            // Charge, Counter beats Evasion, RangeCharge beats Counter and Evasion beats
            // RangeCharge. Each pair is checked in both seats, so player 1 RangeCharge against
            // player 2 Counter falls through to the later branch and gives Player_1_Win. A pair
            // not listed leaves _roundResult as the new RoundResult started.
            if (info_skill_1._attType == info_skill_2._attType)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Draw;
            else if (info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._Charge && info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_1_Win;
            else if (info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._Charge && info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_2_Win;
            else if (info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._Charge && info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_2_Win;
            else if (info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter && info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_1_Win;
            else if (info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter && info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_2_Win;
            else if (info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion && info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_1_Win;

            else if (info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._Charge && info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_2_Win;
            else if (info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._Charge && info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_1_Win;
            else if (info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._Charge && info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_1_Win;
            else if (info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter && info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_2_Win;
            else if (info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter && info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_1_Win;
            else if (info_skill_2._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion && info_skill_1._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge)
                newRoundResult._roundResult = GlobalDefines.eRoundResult.Player_2_Win;
        }

        else
        {
            // Reached when exactly one player has a skill this round; the result is already added,
            // and no winner is assigned to it.
            Debug.LogError("Impossible");
        }

        //점수 결과

        newRoundResult._player_1_score = 0;
        // Both scores are written as 0 for every recorded result, whatever the outcome.
        newRoundResult._player_2_score = 0;
    }
}
