/*
 * Runs an item round as a chain of coroutines, each starting the next. The chain waits for every
 * item holder's use animation event, resolves Steal items, plays Rocky for a Double item, applies
 * Hp items and turns the remaining items into buffs. It then waits until both fighters are Idle
 * and moves to RoundEnding. Enter resets the flags and switches item holders into their Item
 * state, whose animation events reach OnEvent. Those flags are the state shared between OnEvent
 * and the coroutines, and Exit stops the chain.
 */
using UnityEngine;
using System.Collections;
using JiniUtilities;
using EventSystem;

public class BattleState_UseItem : FSMState<GlobalDefines.eFSM_Battle_State>
{
    private Igras _igras_1;
    private Igras _igras_2;
    /// <summary>
    /// Set by OnEvent when that player's AnimUseItem event arrives; reset on each Enter.
    /// </summary>
    bool _UseAnimEvent_1;
    bool _UseAnimEvent_2;
    /// <summary>
    /// Set when the steal UI reports its end; CoUseSteal waits on it before moving any item.
    /// </summary>
    bool _isStealEnded = false;

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        _igras_1 = BattleManager.Instance.GetIgras(GlobalDefines.ePlayerType._1);
        _igras_2 = BattleManager.Instance.GetIgras(GlobalDefines.ePlayerType._2);

        EventSystem.Handler.RegListner(this, EventSystem.eType.AnimUseItem);
        EventSystem.Handler.RegListner(this, EventSystem.eType.EndedItemStealUI);
        _isStealEnded = false;

        _UseAnimEvent_1 = false;
        _UseAnimEvent_2 = false;

        //Item 적용하기
        Igras[] igrases = BattleManager.Instance.Igrases;
        // Players without an item keep their current state; the wait in CoUseAnimEventCheck does
        // not count them.
        for (GlobalDefines.ePlayerType type = GlobalDefines.ePlayerType._1; type < GlobalDefines.ePlayerType.Max; ++type)
        {
            Igras igras = igrases[(int)type];
            if (igras.ItemTableInfo != null)
                igras.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Item);
        }


        StartCoroutine(CoUseAnimEventCheck());
    }

    public override void Exit()
    {
        base.Exit();

        StopAllCoroutines();
    }

    /// <summary>
    /// Handles the two events registered in Enter. For AnimUseItem it marks that player's event as
    /// received and announces the used item, aimed at the user when the item's target is _Me and at
    /// the other player otherwise.
    /// </summary>
    public override void OnEvent(Msg.Base msg)
    {
        if (msg.Type == EventSystem.eType.AnimUseItem)
        {
            Msg.AnimUseItem animUseItemMsg = (Msg.AnimUseItem)msg;
            Igras character = BattleManager.Instance.GetIgras(animUseItemMsg.pPlayerType);
            Igras enemy = BattleManager.Instance.GetIgras(animUseItemMsg.pPlayerType == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);

            if (character.PlayerType == GlobalDefines.ePlayerType._1)
                _UseAnimEvent_1 = true;
            else
                _UseAnimEvent_2 = true;
            CYVATIX.TBL.Table_Item.Data.Values itemInfo = character.ItemTableInfo;
            GlobalDefines.ePlayerType target = (itemInfo._target == CYVATIX.TBL.Table_Enum.eTargetType._Me) ? character.PlayerType : enemy.PlayerType;
            Handler.Broadcast(new Msg.UsedItem(target, itemInfo._key));
        }
        else if(msg.Type == EventSystem.eType.EndedItemStealUI)
        {
            _isStealEnded = true;
        }
    }

    /// <summary>
    /// Polls once a frame until every player either has no item or has sent its use animation
    /// event; with no items at all it passes on the first frame.
    /// </summary>
    private IEnumerator CoUseAnimEventCheck()
    {
        while (true)
        {
            Igras igras_1 = BattleManager.Instance.GetIgras(GlobalDefines.ePlayerType._1);
            Igras igras_2 = BattleManager.Instance.GetIgras(GlobalDefines.ePlayerType._2);
            if ((igras_1.ItemTableInfo == null || _UseAnimEvent_1)
                && (igras_2.ItemTableInfo == null || _UseAnimEvent_2))
                break;

            yield return null;
        }

        StartCoroutine(CoUseSteal());
    }

    /// <summary>
    /// If both players hold Steal, both items are used up and the UI gets Max and no success. If
    /// only one does, the theft succeeds on a coin flip when the other holds a stealable item,
    /// because Random.Range with int bounds 0 and 2 returns 0 or 1. The thief's Steal item is spent
    /// either way and is replaced by the loot on success.
    /// </summary>
    private IEnumerator CoUseSteal()
    {
        bool isStealItem_1 = (_igras_1.ItemTableInfo != null
                            && _igras_1.ItemTableInfo._itemEffectType == CYVATIX.TBL.Table_Enum.eItemEffectType._Steal) ? true : false;
        bool isStealItem_2 = (_igras_2.ItemTableInfo != null
                            && _igras_2.ItemTableInfo._itemEffectType == CYVATIX.TBL.Table_Enum.eItemEffectType._Steal) ? true : false;

        if (!isStealItem_1 && !isStealItem_2)
        {            
            StartCoroutine(CoRocky());
            yield break;
        }

        if (isStealItem_1 && isStealItem_2)
        {
            Handler.Broadcast(new Msg.ShowItemStealUI(GlobalDefines.ePlayerType.Max, false));
            while (!_isStealEnded)
                yield return null;
            // Items change hands only after the steal UI has reported its end, so the UI plays
            // before the swap.
            _igras_1.ItemTableInfo = null;
            _igras_2.ItemTableInfo = null;
        }
        else if (isStealItem_1)
        {
            bool isSuccess = (_igras_2.ItemTableInfo != null && IsStealAble(_igras_2.ItemTableInfo._itemEffectType) && Random.Range(0, 2) == 0);
            Handler.Broadcast(new Msg.ShowItemStealUI(GlobalDefines.ePlayerType._1, isSuccess));
            while (!_isStealEnded)
                yield return null;
            // Example: player 1 holds Steal, player 2 holds an Att item and the roll succeeds, so
            // player 1 now holds the Att item and player 2 holds none.
            _igras_1.ItemTableInfo = isSuccess ? _igras_2.ItemTableInfo : null;
            if (isSuccess)
                _igras_2.ItemTableInfo = null;
        }
        else if (isStealItem_2)
        {
            bool isSuccess = (_igras_1.ItemTableInfo != null && IsStealAble(_igras_1.ItemTableInfo._itemEffectType) && Random.Range(0, 2) == 0);
            Handler.Broadcast(new Msg.ShowItemStealUI(GlobalDefines.ePlayerType._2, isSuccess));
            while (!_isStealEnded)
                yield return null;
            _igras_2.ItemTableInfo = isSuccess ? _igras_1.ItemTableInfo : null;
            if (isSuccess)
                _igras_1.ItemTableInfo = null;
        }

        

        StartCoroutine(CoRocky());
    }

    /// <summary>
    /// Plays the Rocky direction once if any player holds a Double item, even if both do, and waits
    /// 3 scaled seconds. The Double item is kept, so CoUseOtherItem later makes it a buff.
    /// </summary>
    private IEnumerator CoRocky()
    {
        for (GlobalDefines.ePlayerType type = GlobalDefines.ePlayerType._1; type < GlobalDefines.ePlayerType.Max; ++type)
        {
            Igras character = BattleManager.Instance.GetIgras(type);
            if (character.ItemTableInfo != null && character.ItemTableInfo._itemEffectType == CYVATIX.TBL.Table_Enum.eItemEffectType._Double)
            {
                Rocky rocky = BattleManager.Instance.GetRocky();
                rocky.StartDirection();
                yield return new WaitForSeconds(3f);
                break;
            }
        }

        StartCoroutine(CoUseHp());
    }

    /// <summary>
    /// An Hp item raises the target's MaxHp by the item value and refills Hp to the new maximum.
    /// For example, Hp 30 of 100 with value 20 becomes 120 of 120, and the message carries 30
    /// before and 120 after. The item is then cleared, so CoUseOtherItem does not also make it a
    /// buff.
    /// </summary>
    private IEnumerator CoUseHp()
    {
        for (GlobalDefines.ePlayerType type = GlobalDefines.ePlayerType._1; type < GlobalDefines.ePlayerType.Max; ++type)
        {
            Igras character = BattleManager.Instance.GetIgras(type);
            if (character.ItemTableInfo == null || character.ItemTableInfo._itemEffectType != CYVATIX.TBL.Table_Enum.eItemEffectType._Hp)
                continue;

            Igras enemy = BattleManager.Instance.GetIgras(type == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);
            Igras target = (character.ItemTableInfo._target == CYVATIX.TBL.Table_Enum.eTargetType._Me) ? character : enemy;

            int addHp = character.ItemTableInfo._value;

            int beforeHp = target.Hp;
            target.MaxHp += addHp;
            target.Hp = target.MaxHp;
            int afterHp = target.MaxHp;
            Handler.Broadcast(new Msg.IgrasHpChanged(target.PlayerType, target.MaxHp, beforeHp, afterHp));

            character.ItemTableInfo = null;
        }

        StartCoroutine(CoUseOtherItem());
        yield break;
    }

    private IEnumerator CoUseOtherItem()
    {
        // Every item still held at this point becomes a buff on its target, with the holder
        // recorded as the provider.
        for (GlobalDefines.ePlayerType type = GlobalDefines.ePlayerType._1; type < GlobalDefines.ePlayerType.Max; ++type)
        {
            Igras character = BattleManager.Instance.GetIgras(type);
            if (character.ItemTableInfo == null)
                continue;

            Igras enemy = BattleManager.Instance.GetIgras(type == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);
            Igras target = (character.ItemTableInfo._target == CYVATIX.TBL.Table_Enum.eTargetType._Me) ? character : enemy;

            AddBuff(character, target, character.ItemTableInfo);
        }

        StartCoroutine(CoNextBattleState());
        yield break;
    }

    /// <summary>
    /// Waits for both fighters' own state machines to return to Idle, so item animations finish
    /// before RoundEnding.
    /// </summary>
    private IEnumerator CoNextBattleState()
    {
        while (true)
        {
            if (_igras_1.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_Igras_State.Idle
                && _igras_2.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_Igras_State.Idle)
                break;
            yield return null;
        }

        Fsm.ChangeState(GlobalDefines.eFSM_Battle_State.RoundEnding);
    }

    /// <summary>
    /// Maps the item effect to the buff of the same name; an effect not listed leaves None. The
    /// buff gets _durationTurn turns and the item's _value, and RoundEnding counts turns down after
    /// each skill round.
    /// </summary>
    private void AddBuff(Igras provider, Igras target, CYVATIX.TBL.Table_Item.Data.Values itemTableInfo)
    {
        GlobalDefines.eBuffType buffType = GlobalDefines.eBuffType.None;

        switch (itemTableInfo._itemEffectType)
        {
            case CYVATIX.TBL.Table_Enum.eItemEffectType._Hp:
                buffType = GlobalDefines.eBuffType.Hp;
                break;

            case CYVATIX.TBL.Table_Enum.eItemEffectType._Att:
                buffType = GlobalDefines.eBuffType.Att;
                break;

            case CYVATIX.TBL.Table_Enum.eItemEffectType._Def:
                buffType = GlobalDefines.eBuffType.Def;
                break;

            case CYVATIX.TBL.Table_Enum.eItemEffectType._Charge_RangeCharge:
                buffType = GlobalDefines.eBuffType.Charge_RangeCharge;
                break;

            case CYVATIX.TBL.Table_Enum.eItemEffectType._Counter:
                buffType = GlobalDefines.eBuffType.Counter;
                break;

            case CYVATIX.TBL.Table_Enum.eItemEffectType._Evasion:
                buffType = GlobalDefines.eBuffType.Evasion;
                break;

            case CYVATIX.TBL.Table_Enum.eItemEffectType._Double:
                buffType = GlobalDefines.eBuffType.Double;
                break;

            case CYVATIX.TBL.Table_Enum.eItemEffectType._Steal:
                buffType = GlobalDefines.eBuffType.Steal;
                break;
        }

        target.Buffs.AddBuff(provider.PlayerType, buffType, itemTableInfo._durationTurn, itemTableInfo._value);
    }

    /// <summary>
    /// Copies every buff of Victim to Stealer with its provider, type, remaining turns and value
    /// kept, then empties Victim's list.
    /// </summary>
    private void StealBuff(Igras Stealer, Igras Victim)
    {
        var Buffs = Victim.Buffs.Buffs;
        for (int idx = 0; idx < Buffs.Count; ++idx)
        {
            var Buff = Buffs[idx];
            Stealer.Buffs.AddBuff(Buff._provider, Buff._buffType, Buff._leftTurn, Buff._value);            
        }
        Victim.Buffs.Clear();
    }

    /// <summary>
    /// Steal items cannot be stolen; every other effect type can.
    /// </summary>
    private bool IsStealAble(CYVATIX.TBL.Table_Enum.eItemEffectType itemEffectType)
    {
        switch (itemEffectType)
        {
            case CYVATIX.TBL.Table_Enum.eItemEffectType._Steal:
                return false;

            default:
                return true;
        }
    }
}
