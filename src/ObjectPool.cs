/*
 * Keeps a free list of inactive clones for one template. Spawn takes the last returned clone or
 * instantiates a new one, then puts it under parent at the given local position and activates it.
 * Despawn deactivates a clone and parks it under the pooler's transform, and the pooler also runs
 * the coroutines of delayed despawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One template's clones: Spawn reuses an inactive one (and calls its panel's OnSpawn), Despawn
// puts one back (after its panel's OnDespawn).
public class ObjectPool
{
    private GameObject m_Template;
    private ObjectPooler m_Pooler;
    private List<GameObject> m_Free = new List<GameObject>();

    public ObjectPool(GameObject template, ObjectPooler pooler)
    {
        m_Template = template;
        m_Pooler = pooler;
    }

    public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject go;
        bool reused = m_Free.Count > 0;
        if (reused)
        {
            // Taken from the end, so the removal shifts nothing.
            go = m_Free[m_Free.Count - 1];
            m_Free.RemoveAt(m_Free.Count - 1);
        }
        else
        {
            go = Object.Instantiate(m_Template, position, rotation, parent);
        }
        // Instantiate placed a new clone at position in world space; setting localPosition brings
        // both paths to the same local spot.
        go.transform.parent = parent;
        go.transform.localPosition = position;
        go.transform.rotation = rotation;
        go.SetActive(true);

        // A new clone gets OnSpawn from its own Start.
        Panel_Script panel = go.GetComponent<Panel_Script>();
        if (reused && panel != null)
        {
            panel.OnSpawn();
        }
        return go;
    }

    public void Despawn(GameObject go, float delay = 0)
    {
        // After the wait this runs again with no delay.
        if (delay > 0)
        {
            m_Pooler.StartCoroutine(DespawnLater(go, delay));
            return;
        }
        // Null or already-free objects are ignored, so a double despawn, or one whose object was
        // destroyed during its delay, adds nothing.
        if (go == null || m_Free.Contains(go))
        {
            return;
        }

        Panel_Script panel = go.GetComponent<Panel_Script>();
        if (panel != null)
        {
            panel.OnDespawn();
        }
        go.SetActive(false);
        go.transform.parent = m_Pooler.transform;
        m_Free.Add(go);
    }

    private IEnumerator DespawnLater(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        Despawn(go);
    }
}
