/*
 * Handler variant that plays the same look, move and fade as its base but quits the application
 * when the move ends instead of loading sceneToLoad.
 */
using DG.Tweening;
using UnityEngine;

public class ExitDootMainMenue : ChoosAnimationhandler
{
    public override void StartAnimation(Transform mainCamera, DOTweenAnimation fadeAnimation)
    {
        mainCamera.DOLookAt(lookAtPoint.position, lookAtDuration).SetEase(lookAtEase).SetAutoKill();
        var moveTween = mainCamera.DOMove(moveToPoint.position, moveToDuration).SetEase(moveToEase).SetAutoKill();
        
        moveTween.onComplete += () =>
        {
            // Application.Quit has no effect in the editor.
            Application.Quit();
        };
        
        fadeAnimation.DOPlay();
    }
}
