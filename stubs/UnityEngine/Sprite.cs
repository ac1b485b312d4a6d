// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
namespace UnityEngine
{
    // Art is missing: a sprite is only its name.
    public class Sprite : Object
    {
    }
}
