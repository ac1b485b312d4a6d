using UnityEngine;

// A smoke puff that drifts along its direction and removes itself after its life time.
public class SmokeEffect_Script : MonoBehaviour
{
    public float m_Speed = 1f;
    public float m_LifeTime = 0.5f;

    private Vector3 m_Direction = Vector3.zero;
    private float m_Time;

    public void SetDirection(float x, float y)
    {
        m_Direction = new Vector3(x, y, 0);
    }

    private void Update()
    {
        transform.position = transform.position + m_Direction * (m_Speed * Time.deltaTime);
        m_Time += Time.deltaTime;
        if (m_Time >= m_LifeTime)
        {
            Destroy(gameObject);
        }
    }
}
