// Stand-in for TextMesh Pro (TMPro): the UI text component, no rendering.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
