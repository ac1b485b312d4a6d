/*
 * One row of the collection screen. SetItem builds a clickable icon for each mission in a set and
 * wires the reward button. UpdateItem refreshes the progress text, the reward view and the icon
 * tints from PlayerData. SetItem creates icons and adds a listener on every call. UpdateItem only
 * reads status, so it can run whenever the row is shown, as long as SetItem ran first.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CollectionItem : MonoBehaviour
{
    public TextMeshProUGUI txtProgress;
    public TextMeshProUGUI txtDescription;
    public Button btnReward;

    public GameObject viewReward;
    public GameObject viewRewardNone;
    public GameObject viewRewardComplete;

    public TextMeshProUGUI btnText;
    public TextMeshProUGUI btnText1;


    public Transform collectIconRoot;
    public Image[] collectIcons;
    MusicCollectionDataSet mcDataSet;

    public void SetItem(MusicCollectionDataSet dataSet)
    {
        mcDataSet = dataSet;
        // The description comes from the first mission's language key only.
        txtDescription.text = LeanLocalization.GetTranslation(mcDataSet.missionData[0].languageKey).Text;
        btnText.text = dataSet.reward.ToString();
        btnText1.text = dataSet.reward.ToString();
        // Claiming the reward refreshes the row at once, so the button state changes without
        // reopening the screen.
        btnReward.onClick.AddListener(() => { PlayerData.instance.SetCollectionReward(mcDataSet); UpdateItem(); });

        var iconCount = mcDataSet.missionData.Length;
        collectIcons = new Image[mcDataSet.missionData.Length];

        for (int i = 0; i < iconCount; i++)
        {
            GameObject go = new GameObject(mcDataSet.missionData[i].key);
            RectTransform rt = go.AddComponent<RectTransform>();

            rt.SetParent(collectIconRoot);
            // Icons sit 121 units apart starting at x = -182, so the fifth icon (i = 4) lands at
            // 302.
            rt.anchoredPosition = new Vector2((-182f) + (121f * i), 0);
            rt.localScale = Vector3.one;

            collectIcons[i] = go.AddComponent<Image>();
            collectIcons[i].sprite = Resources.Load<Sprite>(mcDataSet.missionData[i].iconName);
            collectIcons[i].SetNativeSize();

            EventTrigger trigger = go.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            // idx copies i so that each click handler keeps its own index rather than the loop
            // variable's final value.
            var idx = i;
            // A click hands that mission to the shared preview popup and then opens it; the popup
            // reads collectionData in OnEnable, so the data must be set first.
            entry.callback.AddListener((eventData) => { Data_Manager.Instance.m_CollectionPreviewPopup.collectionData = mcDataSet.missionData[idx]; Data_Manager.Instance.m_CollectionPreviewPopup.gameObject.SetActive(true); });
            trigger.triggers.Add(entry);
        }
    }

    public void UpdateItem()
    {
        MusicCollectionDataStatus status = PlayerData.instance.GetCollectionStatus(mcDataSet.set);
        var current = PlayerData.instance.CheckCollectionStatusCount(mcDataSet);
        var max = mcDataSet.missionData.Length;
        txtProgress.text = string.Format("{0}/{1}", current, max);
        // There are three states: all collected and claimed shows the complete view; all collected
        // but unclaimed shows the reward button; anything else shows the none view.
        if (max == current)
        {
            if (status.isReward)
            {
                viewReward.SetActive(false);
                viewRewardComplete.SetActive(true);
                viewRewardNone.SetActive(false);
            }
            else
            {
                viewReward.SetActive(true);
                viewRewardComplete.SetActive(false);
                viewRewardNone.SetActive(false);
            }
        }
        else
        {
            viewReward.SetActive(false);
            viewRewardComplete.SetActive(false);
            viewRewardNone.SetActive(true);
        }

        var iconCount = collectIcons.Length;
        for (int i = 0; i < iconCount; i++)
        {
            if (PlayerData.instance.CheckCollectionStatus(mcDataSet.set, mcDataSet.missionData[i].key))
            {
                collectIcons[i].color = Color.white;
            }
            else
            {
                // Items not yet collected get 0.46875 on every channel, alpha included, so they
                // look grey and partly transparent.
                collectIcons[i].color = new Color(0.46875f, 0.46875f, 0.46875f, 0.46875f);
            }
        }
    }
}
