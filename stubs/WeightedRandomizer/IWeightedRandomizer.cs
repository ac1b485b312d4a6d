// Stand-in for Weighted Item Randomizer (Weighted_Randomizer): a randomizer of weighted keys.
namespace Weighted_Randomizer
{
    public interface IWeightedRandomizer<TKey>
    {
        void Add(TKey key, int weight);
        TKey NextWithReplacement();
    }
}
