/*
 * Alternates the sibling DOTween animation between playing forward and backward on each TogglePlay
 * call, starting forward.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(DOTweenAnimation))]
public class DOTweenTogglePlay : MonoBehaviour
{
    private bool _playForword = true;

    public void TogglePlay()
    {
        if (_playForword)
        {
            GetComponent<DOTweenAnimation>().DOPlayForward();
        }
        else
        {
            GetComponent<DOTweenAnimation>().DOPlayBackwards();
        }

        _playForword = !_playForword;
    }
}
