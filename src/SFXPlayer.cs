/*
 * Each time it is enabled, waits one frame and then plays its configured sound effect, but only
 * once playCount is above zero and the sound is not NONE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SFXPlayer : MonoBehaviour
{
    public SFXPlayData sfxData;

    private void OnEnable()
    {
        StartCoroutine(PlaySfx());
    }

    IEnumerator PlaySfx()
    {
        yield return null;

        if(MainSceneScript.playCount > 0 && sfxData.sfx != SFX.NONE)
        {
            Data_Manager.Instance.Play_SFX(sfxData);
        }
    }
}
