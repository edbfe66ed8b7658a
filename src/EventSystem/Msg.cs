/*
 * The messages sent through Handler. Each message class is named after its eType member, and Base
 * takes the type from the class name. Fields carry the sender's arguments, named p<What>.
 */
using GlobalDefines;
using UnityEngine;

namespace EventSystem
{
    /// <summary>
    /// Groups every message type. Handler delivers them as Base, and listeners cast to the class
    /// that Type names.
    /// </summary>
    public class Msg
    {
        public abstract class Base
        {
            /// <summary>
            /// Handler.Broadcast picks the listener list by this value, and the private setter
            /// keeps it fixed after construction.
            /// </summary>
            public eType Type { get; private set; }

            protected Base()
            {
                // GetType() gives the concrete class, so new Msg.RoundStarted(1) gets
                // eType.RoundStarted. A class whose name is not an eType member throws on
                // construction, so renaming either the class or the member means renaming the
                // other too.
                Type = (eType)System.Enum.Parse(typeof(eType), GetType().Name);
            }
        }

        /// <summary>A message about one fighter.</summary>
        public abstract class PlayerMsg : Base
        {
            /// <summary>
            /// Listeners compare this with their own fighter to ignore messages about the other
            /// one, as IgrasState_Charge does for AnimSkillEnded.
            /// </summary>
            public ePlayerType pPlayerType;

            protected PlayerMsg(ePlayerType playerType)
            {
                pPlayerType = playerType;
            }
        }

        /// <summary>
        /// These carry no fields; the type alone is the message.
        /// </summary>
        public class BattleStarted : Base { }
        public class BattleFinished : Base { }
        public class RoundEnded : Base { }
        public class ChangedTimeScale : Base { }
        public class StartedHighLightDirection : Base { }
        public class SummonDirectionFinished : Base { }
        public class ShowBallonUI : Base { }
        public class EndedItemStealUI : Base { }

        public class RoundStarted : Base
        {
            public int pSkillRound;
            /// <summary>
            /// Carries the sender's skill round value as given; nothing here checks its range.
            /// </summary>
            public RoundStarted(int skillRound) { pSkillRound = skillRound; }
        }

        public class Show_Panel : Base
        {
            public bool pShow;
            public string pPanelName;
            public bool pTween;
            /// <summary>
            /// All three values are stored as passed; no panel name is checked here.
            /// </summary>
            public Show_Panel(bool show, string panelName, bool tween) { pShow = show; pPanelName = panelName; pTween = tween; }
        }

        public class GotoLoading : Base
        {
            public string pMessage;
            public GotoLoading(string message) { pMessage = message; }
        }

        public class GamePauseRequest : Base
        {
            public bool pPause;
            /// <summary>
            /// A single message type covers both directions, told apart by pPause.
            /// </summary>
            public GamePauseRequest(bool pause) { pPause = pause; }
        }

        public class ShowBattleResult : Base
        {
            public Igras pIgras1;
            public Igras pIgras2;
            /// <summary>
            /// Carries both fighters and the battle type that the result is shown for.
            /// </summary>
            public eBattleType pBattleType;
            public ShowBattleResult(Igras igras1, Igras igras2, eBattleType battleType) { pIgras1 = igras1; pIgras2 = igras2; pBattleType = battleType; }
        }

        public class IgrasBuffChanged : PlayerMsg
        {
            public IgrasBuffs pBuffs;
            public IgrasBuffChanged(ePlayerType playerType, IgrasBuffs buffs) : base(playerType) { pBuffs = buffs; }
        }

        public class AttackHited : Base
        {
            public eActionType pActionType;
            public ePlayerType pAttacker;
            /// <summary>
            /// EventIndex counts the attacker's hit events from 0 up to EventMax − 1.
            /// IgrasState_Charge takes EventIndex + 1 == EventMax as the final hit, so with
            /// EventMax 3 only index 2 can knock it down.
            /// </summary>
            public int EventIndex;
            public int EventMax;
            public AttackHited(eActionType actionType, ePlayerType attacker, int index, int max) { pActionType = actionType; pAttacker = attacker; EventIndex = index; EventMax = max; }
        }

        public class ThrowHited : Base
        {
            public ePlayerType pThrower;
            public ThrowHited(ePlayerType thrower) { pThrower = thrower; }
        }

        public class ProjectileHited : Base
        {
            public Projectile pProjectile;
            /// <summary>
            /// The projectile that struck. IgrasState_Charge sends this for each hit it finds on
            /// its own fighter.
            /// </summary>
            public ProjectileHited(Projectile projectile) { pProjectile = projectile; }
        }

        public class EffectDespawnedAutomatically : Base
        {
            public Transform pEffect;
            public EffectDespawnedAutomatically(Transform effect) { pEffect = effect; }
        }

        public class IgrasHpChanged : PlayerMsg
        {
            public int pMaxHp;
            public int pBeforeHp;
            public int pAfterHp;
            /// <summary>
            /// Sends both HP values rather than the change, so a listener can derive the change and
            /// the ratio: max 100, before 80 and after 65 is a loss of 15, leaving 65%.
            /// </summary>
            public IgrasHpChanged(ePlayerType playerType, int maxHp, int beforeHp, int afterHp) : base(playerType) { pMaxHp = maxHp; pBeforeHp = beforeHp; pAfterHp = afterHp; }
        }

        public class UsedItem : Base
        {
            public ePlayerType pTarget;
            public int pItemKey;
            public UsedItem(ePlayerType target, int itemKey) { pTarget = target; pItemKey = itemKey; }
        }

        /// <summary>A stealer of ePlayerType.Max means nobody stole.</summary>
        public class ShowItemStealUI : Base
        {
            public ePlayerType pStealer;
            public bool pIsSuccess;
            public ShowItemStealUI(ePlayerType stealer, bool isSuccess) { pStealer = stealer; pIsSuccess = isSuccess; }
        }

        /// <summary>
        /// One-line messages about a single fighter, where p is the fighter who acts. For example,
        /// IgrasState_Charge broadcasts ChargeAttackStarted with its own type once it touches the
        /// opponent, which lets an evading opponent dodge.
        /// </summary>
        public class ChargeAttackStarted : PlayerMsg { public ChargeAttackStarted(ePlayerType p) : base(p) { } }
        public class EvasionAttackStarted : PlayerMsg { public EvasionAttackStarted(ePlayerType p) : base(p) { } }
        public class AnimGrabEnemy : PlayerMsg { public AnimGrabEnemy(ePlayerType p) : base(p) { } }
        public class AnimThrowEnemy : PlayerMsg { public AnimThrowEnemy(ePlayerType p) : base(p) { } }
        public class AnimThrowProjectile : PlayerMsg { public AnimThrowProjectile(ePlayerType p) : base(p) { } }
        public class AnimSkillEnded : PlayerMsg { public AnimSkillEnded(ePlayerType p) : base(p) { } }
        public class AnimUseItem : PlayerMsg { public AnimUseItem(ePlayerType p) : base(p) { } }
        public class AnimPauseWhenThrown : PlayerMsg { public AnimPauseWhenThrown(ePlayerType p) : base(p) { } }
        public class AnimKnockBackMoveEnd : PlayerMsg { public AnimKnockBackMoveEnd(ePlayerType p) : base(p) { } }
        public class AnimKnockBackBeforeStandUp : PlayerMsg { public AnimKnockBackBeforeStandUp(ePlayerType p) : base(p) { } }
        public class AnimKnockBackEnd : PlayerMsg { public AnimKnockBackEnd(ePlayerType p) : base(p) { } }
    }
}
