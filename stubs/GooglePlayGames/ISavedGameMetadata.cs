// Stand-in for Google Play Games (GooglePlayGames.BasicApi.SavedGame): the metadata of a cloud save.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
        DateTime LastModifiedTimestamp { get; }
    }
}
