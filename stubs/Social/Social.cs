// Stand-in for Unity's Social API (UnityEngine.Social): the local user is never signed in.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return false; }
            }
        }
    }
}
