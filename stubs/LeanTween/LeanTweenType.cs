// Stand-in for LeanTween's easing names (LeanTweenType): the curves the stand-in applies.
public enum LeanTweenType
{
    linear,
    easeInOutQuad
}
