/*
 * Shows each player's double-damage gauge in random-skill battles. In those battles, BattleStarted
 * reveals and resets the widgets and starts a per-frame loop. The loop copies each player's
 * DoubleGauge from BattleManager into the bar and swaps the icons when the gauge is full.
 * StartedHighLightDirection fades the widgets out over one second and then deactivates them.
 * OnDestroy removes the listener registration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class UIDoubleDamageGauge
{
    public UIProgressBar _progress;
    public GameObject _gaugeMax;
    public GameObject _icon_1;
    public GameObject _icon_2;
}

public class Panel_DoubleDamageInGame : MonoBehaviour, EventSystem.Listener
{
    [SerializeField]
    private GameObject _controllWidgets;
    [SerializeField]
    private UIDoubleDamageGauge[] _gauges;

    void Awake()
    {
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleStarted);
        EventSystem.Handler.RegListner(this, EventSystem.eType.StartedHighLightDirection);

        _controllWidgets.SetActive(false);
    }

    void OnDestroy()
    {
        EventSystem.Handler.RemoveListner(this);
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        if (msg.Type == EventSystem.eType.BattleStarted)
        {
            var gamePlayer = JiniUtilities.GenericSingleton<GamePlayer>.Instance;
            if (gamePlayer.player_battle_type == GlobalDefines.eBattleType.RandomSkill_Single ||
                gamePlayer.player_battle_type == GlobalDefines.eBattleType.RandomSkill_WithFriend)
            {
                _controllWidgets.SetActive(true);

                this.Init();
                StartCoroutine(CoRefresh());
            }
        }

        else if (msg.Type == EventSystem.eType.StartedHighLightDirection)
        {
            this.StartCoroutine(this.CoHide());
        }
    }

    void Init()
    {
        for (var i = 0; i < _gauges.Length; ++i)
        {
            var gauge = _gauges[i];

            gauge._progress.value = 0;
            gauge._gaugeMax.SetActive(false);
            gauge._icon_1.SetActive(true);
            gauge._icon_2.SetActive(false);
        }
    }

    IEnumerator CoRefresh()
    {
        while (true)
        {
            // Runs for every player type. A type whose index has no configured gauge is skipped.
            for (var playerType = GlobalDefines.ePlayerType._1; playerType < GlobalDefines.ePlayerType.Max; ++playerType)
            {
                if ((int)playerType >= _gauges.Length)
                    continue;

                Igras igras = JiniUtilities.Singleton<BattleManager>.Instance.GetIgras(playerType);
                var gauge = _gauges[(int)playerType];

                // Lerp from 0 to 1 clamps the value, so 1.3 shows a full bar and -0.2 an empty
                // one.
                gauge._progress.value = Mathf.Lerp(0, 1, igras.DoubleGauge);
                // The max state needs DoubleGauge to be exactly 1. A value of 0.999 shows a nearly
                // full bar with the normal icons.
                if (igras.DoubleGauge == 1f)
                {
                    gauge._gaugeMax.SetActive(true);
                    gauge._icon_1.SetActive(false);
                    gauge._icon_2.SetActive(true);
                }

                else
                {
                    gauge._gaugeMax.SetActive(false);
                    gauge._icon_1.SetActive(true);
                    gauge._icon_2.SetActive(false);
                }
            }

            // Refreshes once per frame and has no exit condition.
            yield return null;
        }
    }

    IEnumerator CoHide()
    {
        // Fades alpha to zero over one second, then deactivates the widgets after the same wait.
        TweenAlpha.Begin(_controllWidgets, 1f, 0f);
        yield return new WaitForSeconds(1f);

        _controllWidgets.SetActive(false);
    }
}
