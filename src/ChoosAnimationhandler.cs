/*
 * Base handler for one level choice: it turns a camera toward one point, moves it to another,
 * plays the given fade and loads sceneToLoad when the move ends. In the editor the scene loads
 * synchronously on completion. In builds, loading starts asynchronously at once with activation
 * held back, and activation is allowed when the move finishes. Subclasses override StartAnimation
 * to change what happens at the end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChoosAnimationhandler : MonoBehaviour
{
    [SerializeField] protected Ease lookAtEase = Ease.OutQuad;
    [SerializeField] protected float lookAtDuration = 0.2f;
    [SerializeField] protected Ease moveToEase = Ease.OutQuad ;
    [SerializeField] protected float moveToDuration = 0.5f;
    
    [Header("General")] 
    [SerializeField] public string sceneToLoad = "";
    
    [Header("LookAt")]
    [SerializeField] protected Transform lookAtPoint;
    
    [Header("MoveTo")]
    [SerializeField] protected Transform moveToPoint;

    public virtual void StartAnimation(Transform mainCamera, DOTweenAnimation fadeAnimation)
    {
        if (Application.isEditor)
        {
            mainCamera.DOLookAt(lookAtPoint.position, lookAtDuration).SetEase(lookAtEase).SetAutoKill();
            var moveTween = mainCamera.DOMove(moveToPoint.position, moveToDuration).SetEase(moveToEase).SetAutoKill();
            moveTween.onComplete += () =>
            {
                SceneManager.LoadScene(sceneToLoad);
            };
            // The editor branch returns right after playing the fade, so each path plays it once.
            fadeAnimation.DOPlay();
            return;
        }
        else
        {
            var asyncScene = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Single);
            // Holding activation lets loading overlap the camera move; the new scene replaces the
            // current one only after the flag flips.
            asyncScene.allowSceneActivation = false;

            mainCamera.DOLookAt(lookAtPoint.position, lookAtDuration).SetEase(lookAtEase).SetAutoKill();
            var moveTween = mainCamera.DOMove(moveToPoint.position, moveToDuration).SetEase(moveToEase).SetAutoKill();
            moveTween.onComplete += () =>
            {
                asyncScene.allowSceneActivation = true;   
            };
        }

        fadeAnimation.DOPlay();
    }
}
