// Stand-in for Weighted Item Randomizer (Weighted_Randomizer): a weighted draw from UnityEngine.Random.
using System;
using System.Collections.Generic;

namespace Weighted_Randomizer
{
    public class StaticWeightedRandomizer<TKey> : IWeightedRandomizer<TKey>
    {
        readonly List<TKey> m_Keys = new List<TKey>();
        readonly List<int> m_Weights = new List<int>();
        int m_TotalWeight;

        public void Add(TKey key, int weight)
        {
            if (weight < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(weight), "Weight cannot be negative");
            }
            m_Keys.Add(key);
            m_Weights.Add(weight);
            m_TotalWeight += weight;
        }

        // Each key comes with the chance weight / total weight; the key stays in.
        public TKey NextWithReplacement()
        {
            if (m_TotalWeight <= 0)
            {
                throw new InvalidOperationException("There are no items with a weight above zero in the randomizer");
            }
            int roll = UnityEngine.Random.Range(0, m_TotalWeight);
            for (int i = 0; i < m_Keys.Count; i++)
            {
                roll -= m_Weights[i];
                if (roll < 0)
                {
                    return m_Keys[i];
                }
            }
            return m_Keys[m_Keys.Count - 1];
        }
    }
}
