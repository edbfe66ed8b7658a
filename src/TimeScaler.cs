/*
 * Sets the game's time scale. Set applies a scale at once, Set_AtDefalut applies DefaultTimeScale,
 * and Set_ForDuration_Slowly applies a scale, holds it, then eases back to DefaultTimeScale. Holding
 * and easing are measured in unscaled time, and any new setting ends an easing still under way.
 */
using System.Collections;
using UnityEngine;

public class TimeScaler : MonoBehaviour
{
    public float DefaultTimeScale = 1f;

    public void Set(float scale)
    {
        StopAllCoroutines();
        Time.timeScale = scale;
    }

    public void Set_AtDefalut()
    {
        Set(DefaultTimeScale);
    }

    public void Set_ForDuration_Slowly(float scale, float holdSeconds, float easeSeconds)
    {
        Set(scale);
        StartCoroutine(CoEaseBack(scale, holdSeconds, easeSeconds));
    }

    private IEnumerator CoEaseBack(float scale, float holdSeconds, float easeSeconds)
    {
        for (float time = 0f; time < holdSeconds; time += Time.unscaledDeltaTime)
        {
            yield return null;
        }
        for (float time = 0f; time < easeSeconds; time += Time.unscaledDeltaTime)
        {
            Time.timeScale = Mathf.Lerp(scale, DefaultTimeScale, time / easeSeconds);
            yield return null;
        }
        Time.timeScale = DefaultTimeScale;
    }
}
