/*
 * The summon cut-scene effect. SummonDirector instantiates one for each fighter, hands it the
 * summoner and Igras keys and sets eventFinish. From its Start the effect plays for a fixed time
 * (the director already plays the summon sound) and then raises eventFinish once, on which the
 * director removes it.
 */
using UnityEngine;
using System.Collections;

public class OpenEffectCtrl : MonoBehaviour
{
    /// <summary>How long the cut-scene plays, in scaled seconds.</summary>
    [SerializeField]
    private float _duration = 2.0f;

    private int _summonerTableKey;
    private int _igrasTableKey;

    public System.Action eventFinish;

    public void SetSummonerTableKey(int key)
    {
        _summonerTableKey = key;
    }

    public void SetIgrasTableKey(int key)
    {
        _igrasTableKey = key;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(_duration);

        if (eventFinish != null)
            eventFinish();
    }
}
