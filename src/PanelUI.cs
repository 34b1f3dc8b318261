/*
 * Adds two editor context menu commands that recolor the points of every SliderHandler under this
 * panel, inactive ones included, to either the not-enough-points color or the start color.
 */
using UnityEngine;

public class PanelUI : MonoBehaviour
{
    [ContextMenu("SetAllPointsToNotEnoughPoints")]
    private void SetAllPointsToNotEnoughPoints()
    {
        var components = transform.GetComponentsInChildren(typeof(SliderHandler), true);
        foreach (var c in components)
        {
            ((SliderHandler)c).SetPointColorToNotEnoughPointsColor();
        }
    }
    
    [ContextMenu("SetAllPointsToStartColor")]
    private void SetAllPointsToStartColor()
    {
        var components = transform.GetComponentsInChildren(typeof(SliderHandler), true);
        foreach (var c in components)
        {
            ((SliderHandler)c).SetPointColorToStartColor();
        }
    }
}
