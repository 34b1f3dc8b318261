/*
 * Slides the environment, and the bridge when one is assigned, to their target positions, and back
 * again to the positions recorded in Start.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialStateTween : MonoBehaviour
{
    [SerializeField] private Transform enviroment;
    [SerializeField] private Transform enviromentTarget;
    [Space]
    [SerializeField] private Transform brige;
    [SerializeField] private Transform brigeTarget;
    
    [Space]
    [SerializeField] private Ease ease;
    [SerializeField] private float eviromentDuration = 1f;
    [SerializeField] private float brigeDuration = 1f;

    private Vector3 enviromentStartPos;
    private Vector3 brigeStartPos;

    private void Start()
    {
        // Start positions are recorded once, so ResetTween returns the objects to where they stood
        // at startup, not to where a later tween left them.
        enviromentStartPos = enviroment.position;
        if (brige != null)
        {
            brigeStartPos = brige.position;
        }
    }

    [ContextMenu("StartTween")]
    public void StartTween()
    {
        // Killing any running tweens first keeps a reset and a start from moving the same
        // transform at once.
        enviroment.DOKill();
        brige.DOKill();
        enviroment.DOMove(enviromentTarget.position, eviromentDuration).SetLoops(1).SetEase(ease).SetAutoKill();
        if (brige != null)
        {
            brige.DOMove(brigeTarget.position, brigeDuration).SetLoops(1).SetEase(ease).SetAutoKill();
        }
    }

    public void ResetTween()
    {
        enviroment.DOKill();
        brige.DOKill();
        // The way back takes twice the configured duration, for example 2 seconds for the default
        // of 1.
        enviroment.DOMove(enviromentStartPos, eviromentDuration * 2).SetLoops(1).SetEase(ease).SetAutoKill();
        if (brige != null)
        {
            brige.DOMove(brigeStartPos, brigeDuration * 2).SetLoops(1).SetEase(ease).SetAutoKill();
        }
    }
}
