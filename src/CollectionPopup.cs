/*
 * Builds one collection row per set at startup, stacks the rows 300 units apart and sizes the
 * scroll content to fit. Each time it opens, it refreshes every row and scrolls to the top.
 */
using Lean.Localization;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CollectionPopup : MonoBehaviour
{
    public RectTransform collectionRoot;
    public Transform collectionSetRoot;

    public GameObject collectionPrefab;
    public ScrollRect scrollrect;

    List<CollectionItem> collectionSetList;

    void Awake()
    {
        collectionSetList = new List<CollectionItem>();

        var sets = Data_Manager.Instance.gamedata.musicCollectionDataSet;
        var setsCount = Data_Manager.Instance.gamedata.musicCollectionDataSet.Length;
        for (int i = 0; i < setsCount; i++)
        {
            GameObject go = Instantiate(collectionPrefab, collectionSetRoot);
            RectTransform rt = go.GetComponent<RectTransform>();
            // Row i sits at y = -(150 + 300i), so the third row (i = 2) is at -750.
            rt.anchoredPosition = new Vector2(360f, -(150 + (i * 300)));

            var item = go.GetComponent<CollectionItem>();
            collectionSetList.Add(item);
            item.SetItem(sets[i]);
        }

        // The height is 410, plus 300 per set, plus the banner height; three sets give 1310 before
        // the banner.
        collectionRoot.sizeDelta = new Vector2(720f, 410 + (300 * setsCount) + MainSceneScript.CalculateBannerHeight());
    }

    void OnEnable()
    {
        foreach (var item in collectionSetList)
        {
            item.UpdateItem();
        }
        // A value of 1 is the top of a vertical ScrollRect.
        scrollrect.verticalNormalizedPosition = 1;
    }
}
