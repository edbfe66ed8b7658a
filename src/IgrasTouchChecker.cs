/*
 * During random-skill battles, polls touches every frame and raycasts each new touch into the
 * scene. When the ray hits an Igras, it adds that creature's table-defined increment to its
 * DoubleGauge. Polling starts on BattleStarted and stops on BattleFinished.
 */
using UnityEngine;
using System.Collections;
using JiniUtilities;

public class IgrasTouchChecker : MonoBehaviour, EventSystem.Listener
{
#region 메소드

    private void Awake()
    {
        // Both events are needed: BattleStarted begins polling and BattleFinished ends it.
        // OnDestroy unregisters the listener so a destroyed checker no longer receives either
        // event.
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleStarted);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleFinished);
    }

    private void OnDestroy()
    {
        EventSystem.Handler.RemoveListner(this);
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        if (msg.Type == EventSystem.eType.BattleStarted)
        {
            // Only the single and with-friend random-skill battle types start polling; in other
            // battle types, touches are ignored.
            if(GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.RandomSkill_Single ||  GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.RandomSkill_WithFriend )
            {
                StartCoroutine(CoTouchCheck());
            }
        }
        else if (msg.Type == EventSystem.eType.BattleFinished)
        {
            // Stops the polling coroutine along with any other coroutine running on this
            // component.
            StopAllCoroutines();
        }
    }

    private IEnumerator CoTouchCheck()
    {
        while (true)
        {
            // Only touches in the Began phase count, so holding a finger down adds gauge once
            // rather than every frame.
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    var screenPos = (Vector3)Input.GetTouch(i).position;
                    // The ray only tests colliders on the Default layer and gives up beyond 500
                    // units.
                    var Mask = 1 << LayerMask.NameToLayer("Default");
                    RaycastHit hit;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out hit, 500.0f, Mask) == true)
                    {
                        var touchedIgras = hit.collider.GetComponent<Igras>();
                        if (touchedIgras)
                        {
                            // Each tap adds _doubleGaugeUp once; for example, three taps on the
                            // same creature add it three times.
                            touchedIgras.DoubleGauge += touchedIgras.TableInfo._doubleGaugeUp;
                        }
                    }
                }
            }

            yield return null;
        }
    }
#endregion
}
