/*
 * The game's message bus. Listeners register per message type; Broadcast calls OnEvent on each
 * listener registered for the message's type. A listener registers once per type however often it
 * asks, removal takes it off every type and is harmless when it is not registered, and listeners
 * may register or unregister while a message is being delivered: those removed meanwhile are not
 * called, those added meanwhile get the next message.
 */
using System.Collections.Generic;

namespace EventSystem
{
    public enum eType
    {
        BattleStarted,
        BattleFinished,
        RoundStarted,
        RoundEnded,
        ChangedTimeScale,
        Show_Panel,
        StartedHighLightDirection,
        SummonDirectionFinished,
        IgrasHpChanged,
        UsedItem,
        ShowItemStealUI,
        EndedItemStealUI,
        ShowBallonUI,
        ChargeAttackStarted,
        EvasionAttackStarted,
        AttackHited,
        ThrowHited,
        ProjectileHited,
        AnimGrabEnemy,
        AnimThrowEnemy,
        AnimThrowProjectile,
        AnimSkillEnded,
        AnimUseItem,
        AnimKnockBackMoveEnd,
        AnimKnockBackBeforeStandUp,
        AnimKnockBackEnd,
        AnimPauseWhenThrown,
        EffectDespawnedAutomatically,
        IgrasBuffChanged,
        ShowBattleResult,
        GotoLoading,
        GamePauseRequest,
    }

    public interface Listener
    {
        void OnEvent(Msg.Base msg);
    }

    public static class Handler
    {
        private static readonly Dictionary<eType, List<Listener>> listeners = new Dictionary<eType, List<Listener>>();

        public static void RegListner(Listener listener, eType type)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(type, out list))
            {
                listeners[type] = list = new List<Listener>();
            }
            if (!list.Contains(listener))
            {
                list.Add(listener);
            }
        }

        public static void RemoveListner(Listener listener)
        {
            foreach (List<Listener> list in listeners.Values)
            {
                list.Remove(listener);
            }
        }

        public static void Broadcast(Msg.Base msg)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(msg.Type, out list))
            {
                return;
            }
            foreach (Listener listener in list.ToArray())
            {
                if (list.Contains(listener))
                {
                    listener.OnEvent(msg);
                }
            }
        }
    }
}
