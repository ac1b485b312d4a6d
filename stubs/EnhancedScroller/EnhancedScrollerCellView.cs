// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller): the base of a cell view.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScrollerCellView : MonoBehaviour
    {
    }
}
