/*
 * Fills a timer Image from m_MuteSound's playback position over Sound_Manager.GetSoundTime,
 * polling every 0.1 s in a coroutine started by StartTimer and stopped by StopTImer. When no
 * Sound_Manager audio source is playing, the same loop resets the fill and calls StartAudioAnyway.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

public class SoundTimer : MonoBehaviour
{
    public Image m_Timer;

    public Sound_Manager m_Sound_Manager;
    public AudioSource m_MuteSound;

    private Stopwatch timer = new Stopwatch();
    
    private float fillAmout = 1f / 80f;

    void Start()
    {

    }

    public void StartTimer()
    {
        timer.Reset();
        timer.Start();
        // Started by name so that StopCoroutine("TimerOn") in StopTImer can find and stop it.
        StartCoroutine("TimerOn");
    }

    public void StopTImer()
    {
        StopCoroutine("TimerOn");
    }

    IEnumerator TimerOn()
    {
        while (true)
        {
            fillAmout = m_MuteSound.time / Sound_Manager.GetSoundTime();

            m_Timer.fillAmount = fillAmout;

            // A full fill wraps back to empty.
            if (m_Timer.fillAmount >= 1f)
                m_Timer.fillAmount = 0f;
            
            int playCount = 0;
            // Stops at the first playing source; playCount stays 0 only when none is playing.
            for(int i=0; i<m_Sound_Manager.m_AudioList.Count; ++i)
            {
                if(m_Sound_Manager.m_AudioList[i].isPlaying == true)
                {
                    playCount++;
                    break;
                }
            }

            if(playCount == 0)
            {
                m_Timer.fillAmount = 0f;
                m_Sound_Manager.StartAudioAnyway();
            }

            yield return new WaitForSeconds(0.1f);

        }
    }
}
