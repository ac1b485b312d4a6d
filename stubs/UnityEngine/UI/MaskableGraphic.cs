// Stand-in for the Unity engine (UnityEngine.UI): plain, deterministic, no rendering.
namespace UnityEngine.UI
{
    public class MaskableGraphic : Graphic
    {
    }
}
