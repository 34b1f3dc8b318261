/*
 * Raises the assigned event whenever the mouse enters this object's collider.
 */
using UnityEngine;
using UnityEngine.Events;

public class HoverOver : MonoBehaviour
{
    [SerializeField] private UnityEvent pointerEnter;

    private void OnMouseEnter()
    {
        pointerEnter.Invoke();
    }
}
