using UnityEngine;

// The full-board warning: shows its effect object while the board has no free cell.
public class WarningEffect_Script : MonoBehaviour
{
    public GameObject m_Effect;

    public void StartEffect()
    {
        m_Effect.SetActive(true);
    }

    public void ResetEffect()
    {
        m_Effect.SetActive(false);
    }
}
