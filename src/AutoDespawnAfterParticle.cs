/*
 * Returns a pooled effect to ObjectPools once all of its child particle systems have finished, or
 * after at most 20 seconds of scaled game time. It then broadcasts that the effect was despawned
 * automatically. The check runs once per frame and stops early if other code deactivates the
 * object.
 */
using UnityEngine;
using System.Collections;

public class AutoDespawnAfterParticle : MonoBehaviour {

    private void OnDisable()
    {
        // Stops the check so that a despawned instance never carries an old check into its next
        // spawn.
        StopAllCoroutines();
    }

    public void DoAutoDespawn()
    {
        // StartCoroutine cannot run on an inactive object, so the check starts only while the
        // object is active.
        if (gameObject.activeSelf)
        {
            StartCoroutine(Checking());
        }
    }

    private IEnumerator Checking()
    {
        float time = 0f;

        while(true)
        {
            if (!gameObject.activeSelf)
            {
                break;
            }

            time += Time.deltaTime;
            if(time > 20.0f)
            {
                break;
            }

            bool isAlive = false;
            var particles = GetComponentsInChildren<ParticleSystem>();
            for (int idx_Particles = 0; idx_Particles < particles.Length; ++idx_Particles)
            {
                if (particles[idx_Particles].IsAlive())
                {
                    isAlive = true;
                    break;
                }
            }

            // An object with no ParticleSystem children also ends here, on its first check.
            if (!isAlive)
            {
                break;
            }

            yield return null;
        }

        if (gameObject.activeSelf)
        {
            ObjectPools.Instance.Despawn(transform);
            EventSystem.Handler.Broadcast(new EventSystem.Msg.EffectDespawnedAutomatically(transform));
        }
    }
}
