/*
 * Extension methods that set individual RectTransform edge insets, anchors and pivots.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    public static void SetLeft(this RectTransform rt, float left)
    {
        // offsetMin holds the left and bottom insets as positive values measured from the
        // lower-left anchor.
        rt.offsetMin = new Vector2(left, rt.offsetMin.y);
    }

    public static void SetRight(this RectTransform rt, float right)
    {
        // offsetMax is measured from the upper-right anchor, so an inset is negated: SetRight(20)
        // gives offsetMax.x of -20.
        rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
    }

    public static void SetTop(this RectTransform rt, float top)
    {
        // SetTop(15) likewise stores -15 in offsetMax.y, leaving the x offset unchanged.
        rt.offsetMax = new Vector2(rt.offsetMax.x, -top);
    }

    public static void SetBottom(this RectTransform rt, float bottom)
    {
        rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
    }
    
    public static void SetAnchorMiddle(this RectTransform rt)
    {
        rt.anchorMin = new Vector2(0.5f, 0.5f);
        rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.pivot = new Vector2(0.5f, 0.5f);
    }

    public static void SetLeftTopPivot(this RectTransform rt)
    {
        rt.pivot = new Vector2(0f, 1f);
    }
    
    public static void SetMiddlePivot(this RectTransform rt)
    {
        rt.pivot = new Vector2(0.5f, 0.5f);
    }
}
