// Stand-in for TextMesh Pro (TMPro): the 3D text component, which brings a MeshRenderer beside it.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
        // As [RequireComponent]: the renderer is there as soon as the text is added (a clone copies it).
        public TextMeshPro()
        {
            if (gameObject != null && gameObject.GetComponent<MeshRenderer>() == null)
            {
                gameObject.AddComponent<MeshRenderer>();
            }
        }
    }
}
