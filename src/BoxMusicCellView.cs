/*
 * Scroller cell that shows one album's cover sprite and title, filled by SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class BoxMusicCellView : EnhancedScrollerCellView
{
    public Image album;
    public Text albumTitle;

    public void SetData(Sprite albumImage, string albumName)
    {
        album.sprite = albumImage;
        albumTitle.text = albumName;
    }

}
