/*
 * Plays queued sound effects once per frame. Callers add requests through QueueSFX. Update then
 * takes and clears the whole queue and destroys finished AudioSources. It drops non-duplicating
 * requests whose effect is still playing, and starts each remaining request on a new AudioSource
 * routed to the mixer's SFX group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Values serve as indexes into the SFXClip components on the manager, so their order must match
/// the component order, with NONE at index 0.
/// </summary>
public enum SFX {
    NONE, BUTTON_SOUND, MOVE_SOUND, REAL_MOVE_SOUND, COIN_SOUND, GIFT_SOUND, BOMB, BONUSTIME,
    GAMEOVER, RESULT_SOUND, STACK_STAR,
    LEADER_2, LEADER_4, LEADER_8, LEADER_16, LEADER_32, LEADER_64, LEADER_128, LEADER_256,
    LEADER_512, LEADER_1024, LEADER_2048, LEADER_4096,
    NOTMOVE_2, NOTMOVE_4, NOTMOVE_8, NOTMOVE_16, NOTMOVE_32, NOTMOVE_64, NOTMOVE_128, NOTMOVE_256,
    NOTMOVE_512, NOTMOVE_1024, NOTMOVE_2048, NOTMOVE_4096,
    METEOR_DESTRUCTION, METEOR_MIDAIR_DESTRUCTION,
    HORDE_NORMAL_DEATH, HORDE_COMEBACK_DEATH, HORDE_FIRE_DEATH, HORDE_DUST_DEATH,
    HORDE_WAVE_SOULS_DEATH, HORDE_SUPERDEMON_DEATH, HORDE_DEFENSE, HORDE_HEAVEN_SENT,
    SELECT_BUTTON, ERROR_BUTTON, UPGRADE_PURCHASE, UPGRADE_RESET, UPGRADE_CAP, HERO_THOUGHT,
    HERO_SPECIAL_ATTACK, ENTER_PORTAL, ENTER_GONG, UPGRADES_UPDATED, NIGHT_PROGRESSION,
    GAIN_SOULS_OPENING, GAIN_SOULS_FAIL, SHOP_BUY, UPGRADE_FINISH
};

public class SFXManager : MonoBehaviour
{
	/// <summary>
	/// Searches the scene on each call instead of caching the result.
	/// </summary>
	public static SFXManager Get()
	{
		return FindObjectOfType<SFXManager>();
	}

    public List<SFXPlayData> sfxToPlayThisFrame;
	public AudioMixer mixer;

    private void Awake()
    {
        this.sfxToPlayThisFrame = new List<SFXPlayData>();
    }

    private void Update()
	{
        List<AudioSource> sources = new List<AudioSource>();
        sources.AddRange(base.GetComponentsInChildren<AudioSource>());
		List<SFXPlayData> requests = new List<SFXPlayData>();
        requests.AddRange(this.sfxToPlayThisFrame);
		// Anything queued after this point waits for the next frame.
		this.sfxToPlayThisFrame.Clear();
		while (sources.Count > 0)
		{
            AudioSource source = sources[0];
            sources.RemoveAt(0);
            if (source.isPlaying)
			{
				// Each clip name must exactly match an SFX member name, or Enum.Parse throws.
				// A non-duplicating request for an effect still playing is dropped.
				requests.RemoveAll((sfxPlayData) => sfxPlayData.sfx == (SFX)Enum.Parse(typeof(SFX), source.clip.name) && sfxPlayData.cannotDuplicate);
			} else
            {
                UnityEngine.Object.Destroy(source);
            }
		}
		foreach (SFXPlayData request in requests)
		{
			AudioSource newSource = base.gameObject.AddComponent<AudioSource>();
			// The enum's integer value picks the component: for example, COIN_SOUND is 4, so it
			// uses the fifth SFXClip component on this object.
			SFXClip sfxClip = base.GetComponents<SFXClip>()[(int)request.sfx];
			newSource.clip = sfxClip.SFXClipFile;
            // Uses the first group matching Master/SFX; if no group matches, indexing the empty
            // result throws.
            newSource.outputAudioMixerGroup = mixer.FindMatchingGroups("Master/SFX")[0];
            newSource.Play();
		}
	}

	public void QueueSFX(SFX sfx, bool cannotDuplicate)
	{
		this.sfxToPlayThisFrame.Add(new SFXPlayData
		{
			cannotDuplicate = cannotDuplicate,
			sfx = sfx
		});
	}
}
