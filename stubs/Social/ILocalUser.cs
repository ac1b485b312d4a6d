// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms.ILocalUser): the signed-in player.
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}
