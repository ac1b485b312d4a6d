/*
 * Returns this object to a pool once layer 0 of the animator reaches the "End" state. The pool is
 * chosen by poolType plus poolTypeOffset, and the check runs each frame after the animations have
 * updated.
 */
using UnityEngine;

public class AnimationEndDespawn : MonoBehaviour
{
    public Animator animator;
    public OBJECTPOOL poolType;
    public int poolTypeOffset;

    int animEndHash;
    void Awake()
    {
        animEndHash = Animator.StringToHash("End");
    }

    void LateUpdate()
    {
        if(animator.GetCurrentAnimatorStateInfo(0).IsName("End"))
        {
            ObjectPooler.Get((int)poolType + poolTypeOffset).Despawn(this.gameObject, 0f);
        }
    }
}
