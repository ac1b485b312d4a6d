using System.Collections;
using UnityEngine;

// Closes a popup: trigger "close", then deactivate once the animator is back at "End".
public class PopupClose : MonoBehaviour
{
    public Animator m_Animator;

    public bool IsAnimatorEnd
    {
        get { return m_Animator.GetCurrentAnimatorStateInfo(0).IsName("End"); }
    }

    public void Close()
    {
        if (!gameObject.activeInHierarchy)
            return;

        m_Animator.SetTrigger("close");
        StartCoroutine(CloseTransition());
    }

    IEnumerator CloseTransition()
    {
        // Two frames let the close trigger leave the End state before polling.
        yield return 0;
        yield return 0;
        while (!IsAnimatorEnd)
        {
            yield return 0;
        }
        gameObject.SetActive(false);
    }
}
