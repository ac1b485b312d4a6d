using System;
using System.Collections;
using UnityEngine;

// Effects: a clone of the effect's template that removes itself, and the light that flies to a panel.
public class Particle_Manager : MonoBehaviour
{
    public GameObject[] m_Effects;
    public GameObject m_Light;
    public float m_EffectTime = 1f;

    // m_Effects is in PARTICLEEFFECT order; the last argument is kept for the callers' shape.
    public void PlayEffect(PARTICLEEFFECT effect, Vector3 position, Quaternion rotation, Transform parent, bool option = false)
    {
        GameObject go = Instantiate(m_Effects[(int)effect], position, rotation, parent);
        go.SetActive(true);
        StartCoroutine(DestroyLater(go, m_EffectTime));
    }

    public void MoveToLight(GameObject target, Vector3 from, Vector3 to, float time, Action<GameObject> onArrive)
    {
        GameObject light = Instantiate(m_Light, from, Quaternion.identity, transform);
        light.SetActive(true);
        LeanTween.move(light, to, time).setOnComplete(() =>
        {
            Destroy(light);
            onArrive(target);
        });
    }

    private IEnumerator DestroyLater(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(go);
    }
}
