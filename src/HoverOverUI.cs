/*
 * Raises the assigned event when the EventSystem reports the pointer entering this UI element,
 * ignoring the event data.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class HoverOverUI : MonoBehaviour, IPointerEnterHandler
{
    [SerializeField] private UnityEvent pointerEnter;

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerEnter.Invoke();
    }
}
