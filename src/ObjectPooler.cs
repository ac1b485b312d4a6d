using System.Collections.Generic;
using UnityEngine;

// The pools, one per template in OBJECTPOOL order (CHARACTER = the panel, SCORE, BLACKSMOKE).
public class ObjectPooler : MonoBehaviour
{
    public GameObject[] m_Templates;

    private static List<ObjectPool> m_Pools = new List<ObjectPool>();

    private void Awake()
    {
        m_Pools.Clear();
        for (int i = 0; i < m_Templates.Length; i++)
        {
            m_Pools.Add(new ObjectPool(m_Templates[i], this));
        }
    }

    public static ObjectPool Get(OBJECTPOOL pool)
    {
        return Get((int)pool);
    }

    public static ObjectPool Get(int pool)
    {
        return m_Pools[pool];
    }
}
