/*
 * Animates two HP bars per player on IgrasHpChanged. On damage the front bar jumps to the new
 * value, and after 0.5 s the trailing bar drains to it at 0.1 of a full bar per second. On a heal
 * or no change the trailing bar jumps to the new value, and after 0.5 s the front bar rises to it
 * at 0.3 per second. Coroutines are started by name so each message can first stop that player's
 * running one.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 인게임 HUD 안에 슬라이더 컨트롤러
/// </summary>
public class Panel_Hud_HpController : Panel_Base, EventSystem.Listener
{

    /// <summary>
    /// _hp_N_1 is player N's front bar and _hp_N_2 the trailing bar used to show the change.
    /// </summary>
    [SerializeField]
    private UIProgressBar _hp_1_1;
    [SerializeField]
    private UIProgressBar _hp_1_2;
    [SerializeField]
    private UIProgressBar _hp_2_1;
    [SerializeField]
    private UIProgressBar _hp_2_2;

    private void Awake()
    {
        EventSystem.Handler.RegListner(this, EventSystem.eType.IgrasHpChanged);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventSystem.Handler.RemoveListner(this);
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        if (msg.Type == EventSystem.eType.IgrasHpChanged)
        {
            EventSystem.Msg.IgrasHpChanged msgChangeHp = (EventSystem.Msg.IgrasHpChanged)msg;

            // Any type other than _1 is treated as player 2.
            if (msgChangeHp.pPlayerType == GlobalDefines.ePlayerType._1)
            {
                StopCoroutine("OnHpDown_1");
                StopCoroutine("OnHpUp_1");
            }
            else
            {
                StopCoroutine("OnHpDown_2");
                StopCoroutine("OnHpUp_2");
            }

            // Equal HP takes the heal branch: both bars get the same value and OnHpUp ends on its
            // first step after the delay.
            if (msgChangeHp.pBeforeHp > msgChangeHp.pAfterHp)
            {
                if (msgChangeHp.pPlayerType == GlobalDefines.ePlayerType._1)
                {
                    // Mathf.Lerp clamps its fraction to 0..1, so the result is the HP ratio
                    // clamped to 0..1; for example, 30 of 100 gives 0.3.
                    _hp_1_1.value = Mathf.Lerp(0.0f, 1.0f, (float)msgChangeHp.pAfterHp / (float)msgChangeHp.pMaxHp);
                    StartCoroutine("OnHpDown_1");
                }
                else
                {
                    _hp_2_1.value = Mathf.Lerp(0.0f, 1.0f, (float)msgChangeHp.pAfterHp / (float)msgChangeHp.pMaxHp);
                    StartCoroutine("OnHpDown_2");
                }
            }
            else
            {
                if (msgChangeHp.pPlayerType == GlobalDefines.ePlayerType._1)
                {
                    _hp_1_1.value = Mathf.Lerp(0.0f, 1.0f, (float)msgChangeHp.pBeforeHp / (float)msgChangeHp.pMaxHp);
                    _hp_1_2.value = Mathf.Lerp(0.0f, 1.0f, (float)msgChangeHp.pAfterHp / (float)msgChangeHp.pMaxHp);
                    StartCoroutine("OnHpUp_1");
                }
                else
                {
                    _hp_2_1.value = Mathf.Lerp(0.0f, 1.0f, (float)msgChangeHp.pBeforeHp / (float)msgChangeHp.pMaxHp);
                    _hp_2_2.value = Mathf.Lerp(0.0f, 1.0f, (float)msgChangeHp.pAfterHp / (float)msgChangeHp.pMaxHp);
                    StartCoroutine("OnHpUp_2");
                }
            }

        }
    }

    private IEnumerator OnHpDown_1()
    {
        var hp_1 = _hp_1_1;
        var hp_2 = _hp_1_2;

        yield return new WaitForSeconds(0.5f);

        while (true)
        {
            // Example: a gap from 0.6 to 0.3 closes in about 3 s after the delay, and the last
            // step snaps onto the front bar.
            hp_2.value = hp_2.value - Time.deltaTime * 0.1f;

            if (hp_2.value <= hp_1.value)
            {
                hp_2.value = hp_1.value;
                break;
            }

            yield return null;
        }
    }

    private IEnumerator OnHpDown_2()
    {
        var hp_1 = _hp_2_1;
        var hp_2 = _hp_2_2;

        yield return new WaitForSeconds(0.5f);

        while (true)
        {
            hp_2.value = hp_2.value - Time.deltaTime * 0.1f;

            if (hp_2.value <= hp_1.value)
            {
                hp_2.value = hp_1.value;
                break;
            }

            yield return null;
        }
    }

    private IEnumerator OnHpUp_1()
    {
        var hp_1 = _hp_1_1;
        var hp_2 = _hp_1_2;

        yield return new WaitForSeconds(0.5f);

        while (true)
        {
            // Rising at 0.3 per second, a gap of 0.3 closes in about 1 s after the 0.5 s delay.
            hp_1.value = hp_1.value + Time.deltaTime * 0.3f;

            if (hp_1.value >= hp_2.value)
            {
                hp_1.value = hp_2.value;
                break;
            }

            yield return null;
        }
    }

    private IEnumerator OnHpUp_2()
    {
        var hp_1 = _hp_2_1;
        var hp_2 = _hp_2_2;

        yield return new WaitForSeconds(0.5f);

        while (true)
        {
            hp_1.value = hp_1.value + Time.deltaTime * 0.3f;

            if (hp_1.value >= hp_2.value)
            {
                hp_1.value = hp_2.value;
                break;
            }

            yield return null;
        }
    }

}
