/*
 * Plays the face, eye and mouth animations for a numbered cell. AnimationStart resets those three
 * animators and picks their controllers by sound set: SET_B gets its own controllers, and every
 * other set uses the SET_A ones. It then maps the block number to an index and plays the state
 * names that the data manager lists at that index. AnimationStop disables all five animators,
 * including the nose and extra animators, which AnimationStart never re-enables.
 */
using UnityEngine;

public class Cell_Anim_Script : MonoBehaviour
{
    public Animator m_FaceAnimator;
    public Animator m_EyeAnimator;
    public Animator m_NoseAnimator;
    public Animator m_MouthAnimator;
    public Animator m_ETCAnimator;

    public RuntimeAnimatorController Face_SET_A;
    public RuntimeAnimatorController Eye_SET_A;
    public RuntimeAnimatorController Mouth_SET_A;

    public RuntimeAnimatorController Face_SET_B;
    public RuntimeAnimatorController Eye_SET_B;
    public RuntimeAnimatorController Mouth_SET_B;

    int eye4;
    int mouth4;
    int face4;

    private void Start()
    {
        eye4 = Animator.StringToHash("Eye_4");
        mouth4 = Animator.StringToHash("Mouth_4");
        face4 = Animator.StringToHash("Face_4");
    }

    public void AnimationStart(int BlockNum, bool isSuperCell, SOUND_SET soundSet)
    {
        // Disabling, re-enabling and rebinding each animator restarts it from its default state,
        // so the new state does not carry over from the previous animation.
        m_FaceAnimator.StopPlayback();
        m_MouthAnimator.StopPlayback();
        m_EyeAnimator.StopPlayback();

        m_FaceAnimator.enabled = false;
        m_EyeAnimator.enabled = false;
        m_MouthAnimator.enabled = false;

        m_FaceAnimator.enabled = true;
        m_EyeAnimator.enabled = true;
        m_MouthAnimator.enabled = true;

        m_FaceAnimator.Rebind();
        m_MouthAnimator.Rebind();
        m_EyeAnimator.Rebind();

        string faceName = string.Empty;
        string eyeName = string.Empty;
        string extraName = string.Empty;

        if (isSuperCell)
        {
            faceName = "Face_" + BlockNum;
            eyeName = "Eye_" + BlockNum;
            extraName = "Face_" + BlockNum;
        }
        else
        {
            faceName = "Face_" + BlockNum;
            eyeName = "Eye_" + BlockNum;
            extraName = "Face_" + BlockNum;
        }

        // For example, block 64 gives index 5, which selects the sixth entry in each name array.
        int animArrNum = returnArrayNum(BlockNum);

        // Each branch swaps the controllers first, so the state names played next come from the
        // controller matching that sound set.
        if (soundSet == SOUND_SET.SET_A)
        {
            m_FaceAnimator.runtimeAnimatorController = Face_SET_A;
            m_EyeAnimator.runtimeAnimatorController = Eye_SET_A;
            m_MouthAnimator.runtimeAnimatorController = Mouth_SET_A;

            m_FaceAnimator.Play(Data_Manager.Instance.m_Face_Anim_Name[animArrNum]);
            m_EyeAnimator.Play(Data_Manager.Instance.m_Eye_Anim_Name[animArrNum]);
            m_MouthAnimator.Play(Data_Manager.Instance.m_Mouth_Anim_Name[animArrNum]);
        }
        else if (soundSet == SOUND_SET.SET_B)
        {
            m_FaceAnimator.runtimeAnimatorController = Face_SET_B;
            m_EyeAnimator.runtimeAnimatorController = Eye_SET_B;
            m_MouthAnimator.runtimeAnimatorController = Mouth_SET_B;

            m_FaceAnimator.Play(Data_Manager.Instance.m_Face_Anim_Name_B[animArrNum]);
            m_EyeAnimator.Play(Data_Manager.Instance.m_Eye_Anim_Name_B[animArrNum]);
            m_MouthAnimator.Play(Data_Manager.Instance.m_Mouth_Anim_Name_B[animArrNum]);
        }
        else
        {
            // Any sound set other than SET_A or SET_B falls back to the SET_A controllers and name
            // arrays.
            m_FaceAnimator.runtimeAnimatorController = Face_SET_A;
            m_EyeAnimator.runtimeAnimatorController = Eye_SET_A;
            m_MouthAnimator.runtimeAnimatorController = Mouth_SET_A;

            m_FaceAnimator.Play(Data_Manager.Instance.m_Face_Anim_Name[animArrNum]);
            m_EyeAnimator.Play(Data_Manager.Instance.m_Eye_Anim_Name[animArrNum]);
            m_MouthAnimator.Play(Data_Manager.Instance.m_Mouth_Anim_Name[animArrNum]);
        }
    }

    public void AnimationStop()
    {
        m_FaceAnimator.enabled = false;
        m_NoseAnimator.enabled = false;
        m_EyeAnimator.enabled = false;
        m_MouthAnimator.enabled = false;
        m_ETCAnimator.enabled = false;
    }

    /// <summary>
    /// Maps the powers of two from 2 to 4096 to indices 0 through 11, and 10000 and 10002 to 12 and
    /// 13; for example, 256 gives 7. Any other number falls back to 0, the same index used for 2.
    /// </summary>
    int returnArrayNum(int blockNum)
    {
        int animArrNum = 0;

        switch (blockNum)
        {
            case 2:
                animArrNum = 0;
                break;
            case 4:
                animArrNum = 1;
                break;
            case 8:
                animArrNum = 2;
                break;
            case 16:
                animArrNum = 3;
                break;
            case 32:
                animArrNum = 4;
                break;
            case 64:
                animArrNum = 5;
                break;
            case 128:
                animArrNum = 6;
                break;
            case 256:
                animArrNum = 7;
                break;
            case 512:
                animArrNum = 8;
                break;
            case 1024:
                animArrNum = 9;
                break;
            case 2048:
                animArrNum = 10;
                break;
            case 4096:
                animArrNum = 11;
                break;
            case 10000:
                animArrNum = 12;
                break;
            case 10002:
                animArrNum = 13;
                break;
        }
        return animArrNum;
    }
}
