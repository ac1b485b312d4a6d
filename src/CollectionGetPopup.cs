/*
 * Announces a newly gained collection item. SetItem finds the item's set, loads the four icons,
 * marks the items already owned, and then activates the popup. Activation starts StartAction,
 * which waits for the open animation, plays the new item's animation and closes the popup. Because
 * SetItem stores mcDataSet and currentKey before activating, the coroutine sees them.
 */
using Lean.Localization;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CollectionGetPopup : MonoBehaviour
{
    public TextMeshProUGUI txtDescription;
    public Animator[] itemAnimator;
    public Image[] items;
    public Image[] items_off;
    public Animator popupAnimator;

    MusicCollectionDataSet mcDataSet;
    string currentKey;

    private void OnEnable()
    {
        StartCoroutine(StartAction());
    }

    IEnumerator StartAction()
    {
        // Waits until the open animation reaches the End state.
        yield return new WaitWhile(() => !(popupAnimator.GetCurrentAnimatorStateInfo(0).IsName("End") == true));
        yield return new WaitForSeconds(0.3f);

        // Needs at least four missions in the set; only the slot whose key matches the new item
        // gets the action trigger.
        for (int i = 0; i < 4; i++)
        {
            if (mcDataSet.missionData[i].key == currentKey)
            {
                itemAnimator[i].SetTrigger("action");
            }
        }
        yield return new WaitForSeconds(1f);

        popupAnimator.SetTrigger("close");

        // Two frames pass so the close trigger can move the animator out of End; otherwise the
        // wait below could end at once.
        yield return 0;
        yield return 0;
        yield return new WaitWhile(() => !(popupAnimator.GetCurrentAnimatorStateInfo(0).IsName("End") == true));
        gameObject.SetActive(false);
    }

    public void SetItem(MusicCollectionData collectionData)
    {
        // Takes the first set whose id matches the item's set.
        foreach (var item in Data_Manager.Instance.gamedata.musicCollectionDataSet)
        {
            if (item.set == collectionData.collectionSet)
            {
                mcDataSet = item;
                break;
            }
        }

        currentKey = collectionData.key;
        txtDescription.text = LeanLocalization.GetTranslation(mcDataSet.missionData[0].languageKey).Text;
        // Active first: an inactive animator drops its triggers.
        gameObject.SetActive(true);
        for (int i = 0, max = 4; i < max; i++)
        {
            items[i].sprite = Resources.Load<Sprite>(mcDataSet.missionData[i].iconName);
            items_off[i].sprite = items[i].sprite;

            // The new item is skipped here, so it is not marked as owned before StartAction plays
            // its own animation.
            if (mcDataSet.missionData[i].key == currentKey)
            {
                continue;
            }

            if (PlayerData.instance.CheckCollectionStatus(mcDataSet.set, mcDataSet.missionData[i].key))
            {
                itemAnimator[i].SetTrigger("on");
            }
        }
    }
}
