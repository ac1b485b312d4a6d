/*
 * Provides methods for animation events to call on this object. Two of them destroy the object,
 * one passes the popup's end to the data manager, and one resets the cell's local position and
 * scale and then disables its animator.
 */
using UnityEngine;

public class AnimEndDestory : MonoBehaviour
{
    public Animator thisAnimator;
    public Panel_Script parentScript;
    Transform thisTransform;

    void Start()
    {
        thisTransform = transform;
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void PopupAnimationEnd()
    {
        Data_Manager.Instance.PopupAnimationEnd();
    }

    public void CellAnimEnd()
    {
        // An object named "GameObject" keeps its transform as it is and its animator enabled.
        if (transform.name == "GameObject")
        {
            return;
        }
        thisTransform.localPosition = Vector3.zero;
        thisTransform.localScale = new Vector3(1, 1, 1);
        thisAnimator.enabled = false;
    }

    public void MissionRewardEffect()
    {
        Destroy(this.gameObject);
    }
}
