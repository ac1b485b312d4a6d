/*
 * Feeds album covers and titles into an EnhancedScroller and reports the selected album index
 * through onSelected. It reports both when the scroller snaps and after a reset or jump. SetData
 * must supply the arrays before the scroller asks for cells. onSelected must be set before
 * ScrollReset, a snap or a jump, since all of them call it without a null check.
 */
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BeatSelectScrollManager : MonoBehaviour, IEnhancedScrollerDelegate, IBeginDragHandler, IEndDragHandler
{
    public Sprite[] albumImages;
    string[] albumTitles;

    public EnhancedScroller scroller;
    public BoxMusicCellView prefab;

    bool isInit = false;

    public Action<int> onSelected;

    public int currAlbum;
    /// <summary>
    /// Each request takes a cell recycled by the scroller, or a new one of the prefab.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // get a reference to a cell
        BoxMusicCellView cellView = scroller.GetCellView(prefab) as BoxMusicCellView;

        // set the album names
        cellView.SetData(albumImages[dataIndex], albumTitles[dataIndex]);

        return cellView;
    }
    /// <summary>
    /// Every cell has the same 720-unit size.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 720f;
    }

    /// <summary>
    /// The count is fixed at 5 whatever the array lengths, so SetData must give at least five
    /// titles and five images for GetCellView to index.
    /// </summary>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return 5;
    }

    void Start()
    {

    }

    void OnEnable()
    {

    }

    void Awake()
    {
        // Awake registers the snap handler and this delegate so they are in place before any
        // ReloadData.
        scroller.scrollerSnapped = onScrollSnapped;
        scroller.Delegate = this;

    }

    public void ScrollReset()
    {
        scroller.ReloadData(0);

        // Jumps to currAlbum with no tween, so the view shows it at once, and then reports it as
        // selected.
        scroller.JumpToDataIndex(currAlbum, 0, 0, true, EnhancedScroller.TweenType.immediate, 0, null);

        onSelected(currAlbum);

        Debug.Log("ScrollReset " + currAlbum);
        isInit = true;
    }

    void onScrollSnapped(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView)
    {
        Debug.Log("onScrollSnapped : " + dataIndex);
        onSelected(dataIndex);
    }

    void Update()
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void SetData(string[] albumTitle, Sprite[] albumCover)
    {
        this.albumTitles = albumTitle;
        this.albumImages = albumCover;
    }

    public void JumpToIndex(int idx)
    {
        // Tweens linearly over 0.25 seconds; the callback passed last reports idx as selected.
        scroller.JumpToDataIndex(idx, 0, 0, true, EnhancedScroller.TweenType.linear, 0.25f, () => onSelected(idx));
    }
}
