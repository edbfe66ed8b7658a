/*
 * Plays the summon cutscene. It mutes the music, plays the summon sound, and instantiates the
 * summon effect with the summoner and Igras keys. The cutscene ends through StopDirection, called
 * either by the effect's own finish event or by a tap. StopDirection restores the saved music
 * volume, removes the sound and the effect, marks the cutscene finished, and then raises
 * _eventFinish.
 */
using UnityEngine;
using System.Collections;
using JiniUtilities;

public class SummonDirector : Singleton<SummonDirector> {

    GameObject _effect;

    bool _isFinished;

    public System.Action _eventFinish;

    float _musicVolume;

    GameObject _audioObj;

    public bool IsFinished
    {
        get
        {
            return _isFinished;
        }
    }

    public void StartDirection(int summonerKey, int igrasKey)
    {
        // Keeps the current volume so that StopDirection can restore it after muting; a cutscene
        // still on screen has already muted it.
        if (_effect == null)
            _musicVolume = GameSoundManager.Instance.GetMusicVolume();
        GameSoundManager.Instance.SetMusicVolume(0f);
        _audioObj = GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.summon, 1f, 0f, false);

        _isFinished = false;

        // Removes a cutscene still on screen from an earlier start before making a new one.
        if(_effect != null)
        {
            DestroyImmediate(_effect);
            _effect = null;
        }

        _effect = Instantiate(PrefabLoader.GetPrefab("Effect_Summon"));

        if (_effect != null)
        {
            _effect.GetComponentInChildren<OpenEffectCtrl>().SetSummonerTableKey(summonerKey);
            _effect.GetComponentInChildren<OpenEffectCtrl>().SetIgrasTableKey(igrasKey);

            _effect.GetComponentInChildren<OpenEffectCtrl>().eventFinish = StopDirection;
        }
        else
        {
            Debug.LogError("Effect_Summon prefab not found");
            StopDirection();
            return;
        }

        StartCoroutine(CheckingCancel());
    }

    public void StopDirection()
    {
        GameSoundManager.Instance.SetMusicVolume(_musicVolume);
        if(_audioObj != null)
        {
            DestroyImmediate(_audioObj);
            _audioObj = null;
        }

        StopAllCoroutines();

        _isFinished = true;

        if (_effect != null)
        {
            DestroyImmediate(_effect);
            _effect = null;
        }

        if(_eventFinish != null)
        {
            _eventFinish();
        }
    }

    IEnumerator CheckingCancel()
    {
        // 1 프레임 쉬자
        yield return null;

        // Waiting one frame stops the press that started the cutscene from cancelling it in that
        // same frame. After that frame, any primary press or touch ends the cutscene early.
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                StopDirection();
                break;
            }

            yield return null;
        }
    }
}
