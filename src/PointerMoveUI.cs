/*
 * MoveToPoint tweens the pointer to the target's world position and its Image to the set color at
 * the same time, both over 0.5 seconds with an OutQuad ease.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PointerMoveUI : MonoBehaviour
{
    [SerializeField] private RectTransform pointer;
    [SerializeField] private Color color;
    [SerializeField] private RectTransform moveToPoint;

    private const float Duration = 0.5f;
    
    public void MoveToPoint()
    {
        
        pointer.DOMove(moveToPoint.position, Duration).SetEase(Ease.OutQuad).Play(); 
        pointer.GetComponent<Image>().DOColor(color, Duration).SetEase(Ease.OutQuad).Play(); 
    }
}
