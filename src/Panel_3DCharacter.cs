/*
 * Shows the player's summoner and starting Igras as 3D models and keeps each one cycling through a
 * fixed animation loop. Start loads both models under the two serialized layer transforms, sets up
 * the summoner's weapon, then calls Play. Play runs one coroutine per model, and both coroutines
 * read the models array that Start fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JiniUtilities;

public class Panel_3DCharacter : MonoBehaviour
{
    [SerializeField]
    private GameObject[] model_layers;

    /// <summary>
    /// Index 0 holds the summoner and index 1 holds the Igras. Either one can be null when loading
    /// fails, and then its animation coroutine ends at once.
    /// </summary>
    private GameObject[] models;

    // Use this for initialization
    private void Start()
    {
        models = new GameObject[2];
        models[0] = GameManagerContainer.Instance.ResourceManager.LoadSummoner(GenericSingleton<GamePlayer>.Instance.SUMMONER, model_layers[0].transform);
        SummonerWeapon weapon = models[0] ? models[0].GetComponentInChildren<SummonerWeapon>() : null;
        if (weapon != null)
        {
            var summonerData = CYVATIX.TBL.Table_Summoner.Data.GetItem(GenericSingleton<GamePlayer>.Instance.SUMMONER);
            // The weapon gets the table row's default weapon key, or an empty string when the
            // summoner has no table row.
            weapon.Init(summonerData != null ? summonerData._weapon_default : string.Empty, string.Empty);
        }
        models[1] = GameManagerContainer.Instance.ResourceManager.LoadIgras(GenericSingleton<GamePlayer>.Instance.START_IGRAS_KEY, model_layers[1].transform);
        Play();
    }
    public void Play()
    {
        // Stopping first keeps a second Play call from leaving two loops driving the same model.
        // The coroutines are started by name, so renaming either method breaks these strings.
        StopAllCoroutines();
        StartCoroutine("CoChangeSummonerAni");
        StartCoroutine("CoChangeIgrasAni");
    }
    private IEnumerator CoChangeSummonerAni()
    {
        bool isForever = models[0] != null;
        while (isForever)
        {
            // One cycle is three idle plays and then one Lobby play. Each play is waited out for
            // its clip length before the next one starts.
            for (int i = 0; i < 3; ++i)
            {
                models[0].GetComponent<SummonerAnimator>().PlayAnimation(GlobalDefines.SummonerAnimationType.idle);
                yield return new WaitForSeconds(models[0].GetComponent<SummonerAnimator>().GetAnimLength(GlobalDefines.SummonerAnimationType.idle));
            }
            models[0].GetComponent<SummonerAnimator>().PlayAnimation(GlobalDefines.SummonerAnimationType.Lobby);
            yield return new WaitForSeconds(models[0].GetComponent<SummonerAnimator>().GetAnimLength(GlobalDefines.SummonerAnimationType.Lobby));
        }
    }
    private IEnumerator CoChangeIgrasAni()
    {
        //victory_to_idle --> (idle)x5 --> victroy_to_idle...
        bool isForever = models[1] != null;
        while (isForever)
        {
            models[1].GetComponent<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.victory_to_idle);
            yield return new WaitForSeconds(models[1].GetComponent<IgrasAnimator>().GetAnimLength(GlobalDefines.IgrasAnimationType.victory_to_idle));
            for (int i = 0; i < 5; ++i)
            {
                models[1].GetComponent<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.idle);
                yield return new WaitForSeconds(models[1].GetComponent<IgrasAnimator>().GetAnimLength(GlobalDefines.IgrasAnimationType.idle));
            }
        }
    }
}
