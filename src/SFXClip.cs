using UnityEngine;

// One sound effect clip; SFXManager reads these in SFX enum order.
public class SFXClip : MonoBehaviour
{
    public AudioClip SFXClipFile;
}
