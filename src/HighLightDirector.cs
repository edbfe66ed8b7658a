/*
 * Adds slow motion and a radial blur when a fighter is about to be killed in the current round.
 * Each RoundStarted message restarts the check, which waits for the Battle state and gives up if
 * neither fighter is marked to die this turn. Otherwise it polls every frame until
 * GetStartDirection reports the enemy's move at its throw or hit point, or its last projectile
 * colliding. It then broadcasts StartedHighLightDirection and runs a time scale sequence that ends
 * by easing time back through TimeScaler.
 */
using UnityEngine;
using System.Collections;
using EventSystem;
using JiniUtilities;

public class HighLightDirector : MonoBehaviour, Listener
{
    private enum eDirectionType
    {
        None,
        NormalSkill,
        Throw,
        Projectile,
    }

    private void Awake()
    {
        EventSystem.Handler.RegListner(this, EventSystem.eType.RoundStarted);
    }

    private void OnDestroy()
    {
        EventSystem.Handler.RemoveListner(this);
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        if(msg.Type == EventSystem.eType.RoundStarted)
        {
            // Stopping first keeps one check per round and ends any check, slow motion or blur
            // still running from the previous round.
            StopAllCoroutines();
            StartCoroutine(StartingCheck());
        }
    }

    private IEnumerator StartingCheck()
    {
        Igras[] igrases = BattleManager.Instance.Igrases;
        if (igrases[0] == null || igrases[1] == null)
            yield break;

        //같이 로딩될시 아마 잠금될듯
        while (true)
        {
            if (BattleManager.Instance.CurrentStateID == GlobalDefines.eFSM_Battle_State.Battle)
                break;
            yield return null;
        }

        //이번턴에 죽을 사람이 있는지 체크        
        if (!igrases[0].IsGoingToDieInThisTurn && !igrases[1].IsGoingToDieInThisTurn)
            yield break;

        eDirectionType directionType = eDirectionType.None;
        while (true)
        {
            // Looks at each fighter marked to die and asks about the move its enemy is playing;
            // the first fighter that gets a direction wins. With no match the loop tries again
            // next frame, until a new RoundStarted stops it.
            for (int idx_characters = 0; idx_characters < igrases.Length; ++idx_characters)
            {
                Igras character = igrases[idx_characters];
                Igras enemy = (character.PlayerType == GlobalDefines.ePlayerType._1) ? igrases[1] : igrases[0];

                if(character.IsGoingToDieInThisTurn)
                {
                    directionType = GetStartDirection(character, enemy);
                    if (directionType != eDirectionType.None)
                        break;
                }
            }

            if (directionType != eDirectionType.None)
                break;

            yield return null;
        }

        EventSystem.Handler.Broadcast(new EventSystem.Msg.StartedHighLightDirection());

        // Projectile kills reuse the normal sequence; None never reaches here because the loop
        // exits only with a direction.
        switch (directionType)
        {
            case eDirectionType.NormalSkill:
                StartCoroutine(TimeScaleDirection_Normal());
                break;

            case eDirectionType.Throw:
                StartCoroutine(TimeScaleDirection_Throw());
                break;

            case eDirectionType.Projectile:
                StartCoroutine(TimeScaleDirection_Normal());
                break;
        }
    }

    /// <summary>
    /// Holds time at 0.1 until either fighter's Hp drops to 0 or below, then hands control back to
    /// TimeScaler.
    /// </summary>
    private IEnumerator TimeScaleDirection_Normal()
    {
        Igras[] igrases = BattleManager.Instance.Igrases;
        if (igrases[0] == null || igrases[1] == null)
            yield break;

        //Radial blur on
        StartCoroutine(CoRadialBlur());
        BattleManager.Instance.TimeScaler.Set(0.1f);

        while (true)
        {
            if (igrases[0].Hp <= 0
                || igrases[1].Hp <= 0)
                break;

            yield return null;
        }

        //절대 0.1f로 고정되도록 무리수를 씀
        BattleManager.Instance.TimeScaler.DefaultTimeScale = 1f;
        BattleManager.Instance.TimeScaler.Set_ForDuration_Slowly(0.1f, 0.3f, 0.5f);
    }

    /// <summary>
    /// Same as the normal sequence, but it holds the slow motion for one real second. That second
    /// is counted in unscaled time, so the 0.1 scale does not stretch it to ten.
    /// </summary>
    private IEnumerator TimeScaleDirection_Throw()
    {
        Igras[] characters = BattleManager.Instance.Igrases;
        if (characters[0] == null || characters[1] == null)
            yield break;


        StartCoroutine(CoRadialBlur());
        BattleManager.Instance.TimeScaler.Set(0.1f);

        float curTime = 0f;
        while (curTime < 1f)
        {
            yield return null;
            curTime += Time.unscaledDeltaTime;
        }

        //절대 0.1f로 고정되도록 무리수를 씀
        BattleManager.Instance.TimeScaler.DefaultTimeScale = 1f;
        BattleManager.Instance.TimeScaler.Set_ForDuration_Slowly(0.1f, 0.3f, 0.5f);
    }

    /// <summary>
    /// Fades Sharpness and Darkness from the camera's current values toward 0 in real time.
    /// Mathf.Lerp clamps its t, so both are halved at 0.5 s, reach 0 at one second and stay there
    /// until 1.5 s, when the effect is turned off. Does nothing if the main camera has no
    /// RadialBlur.
    /// </summary>
    private IEnumerator CoRadialBlur()
    {
        Colorful.RadialBlur radialBlur = Camera.main.GetComponent<Colorful.RadialBlur>();
        if (radialBlur == null)
            yield break;

        radialBlur.enabled = true;
        float tempStartSharpness = radialBlur.Sharpness;
        float tempStartDarkness = radialBlur.Darkness;

        float curTime = 0f;
        while (curTime < 1.5f)
        {
            radialBlur.Sharpness = Mathf.Lerp(tempStartSharpness, 0, curTime);
            radialBlur.Darkness = Mathf.Lerp(tempStartDarkness, 0, curTime);
            yield return null;
            curTime += Time.unscaledDeltaTime;
        }

        radialBlur.enabled = false;
    }

    /// <summary>
    /// Returns which highlight fits the enemy's current move against me. For a RangeCharge skill it
    /// first looks for a projectile colliding with me, passing the table speed times 0.1, and
    /// answers Projectile only if that is the enemy's last projectile. If the projectile row is
    /// missing, it returns None at once.
    /// </summary>
    private eDirectionType GetStartDirection(Igras me, Igras enemy)
    {
        CYVATIX.TBL.Table_Skill.Data.Values info_me_skill = me.GetSkillTableInfoInCurRound();
        CYVATIX.TBL.Table_Skill.Data.Values info_enemy_skill = enemy.GetSkillTableInfoInCurRound();

        if(info_enemy_skill._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge)
        {
            CYVATIX.TBL.Table_Projectile.Data.Values info_projectile = CYVATIX.TBL.Table_Projectile.Data.GetItem(info_enemy_skill._projectile);
            if (info_projectile == null)
                return eDirectionType.None;            

            Projectile projectile = BattleManager.Instance.CollisionChecker.GetCollisionProjectile(me.PlayerType, info_projectile._speed * 0.1f);
            if (projectile != null)
            {
                if (BattleManager.Instance.ProjectileManager.IsLastProjectile(enemy.PlayerType, projectile))
                    return eDirectionType.Projectile;
            }
        }

        // Otherwise the enemy's skill animation must be playing, and the answer depends on how far
        // it has run. A throw event takes priority over a hit event, and either one counts once
        // the play time passes the event time minus 0.1. For example, an event at 0.8 gives Throw
        // or NormalSkill once the time is past 0.7.
        GlobalDefines.IgrasAnimationType enemySkillAnimType = enemy.Animator.GetSkillAnim(info_enemy_skill);
        if (!enemy.Animator.IsCurrentPlay(enemySkillAnimType))
            return eDirectionType.None;


        double curTime = enemy.Animator.GetCurAnimCurrentTime();

        if (enemy.Animator.GetEventCount(enemySkillAnimType, "EventThrowEnemy") > 0)
        {
            float eventTime = enemy.Animator.GetEventTime(enemySkillAnimType, "EventThrowEnemy");
            if (curTime > eventTime - 0.1f)
                return eDirectionType.Throw;
        }
        else if (enemy.Animator.GetEventCount(enemySkillAnimType, "EventHit") > 0)
        {
            float eventTime = enemy.Animator.GetEventTime(enemySkillAnimType, "EventHit");
            if (curTime > eventTime - 0.1f)
                return eDirectionType.NormalSkill;
        }

        return eDirectionType.None;
    }
}
