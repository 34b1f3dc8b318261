/*
 * Runs the camera transition out of the current view. It captures the in-game view into a texture
 * and makes the transition camera the active MainCamera. It then puts that camera at the
 * near-plane point, fits the screenshot plane to it and tweens it to the center point. Both public
 * methods share this sequence and differ only in what runs when the move tween ends: a level
 * handler's animation, or the given callback followed by clearing the texture.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ChangeSceneManager : MonoBehaviour
{
    [Header("General")]
    [SerializeField] private GameObject inGameCamera;
    [SerializeField] private GameObject changeSceneCamera;
    [SerializeField] private ScreenShoot screenShoot;
    [SerializeField] private FitPlaneToCameraNearPlane fitPlaneToCamera;
    
    [Header("Points")]
    [SerializeField] private Transform centerPoint;
    [SerializeField] private Transform nearPlanePoint;

    [Header("Animation")]
    [SerializeField] private DOTweenAnimation fadeAnimation;
    [SerializeField] private float durationToMidPoint;
    [SerializeField] private Ease easeToMidPoint;

    public void ChangeSceneWithStyleOutIn(ChoosAnimationhandler choosAnimationHandler)
    {
        // Capturing before the camera swap keeps the last in-game frame in the texture the
        // transition camera then looks at.
        screenShoot.MakeScreenShot();
        
        inGameCamera.SetActive(false);
        changeSceneCamera.SetActive(true);

        // Retagging changes which camera Camera.main returns from here on.
        inGameCamera.tag = "Untagged";
        changeSceneCamera.tag = "MainCamera";
        
        changeSceneCamera.transform.SetPositionAndRotation(nearPlanePoint.position, nearPlanePoint.rotation);
        // The fit measures the distance from the plane to its assigned camera, so it runs only
        // after the camera has been placed.
        fitPlaneToCamera.FitPlaneToCameraNear();
        
        changeSceneCamera.transform
            .DORotateQuaternion(centerPoint.rotation, durationToMidPoint)
            .SetEase(easeToMidPoint).SetAutoKill();
        // Only the move tween gets a completion hook; the rotation uses the same duration and
        // ease, so both end together.
        var moveTween = changeSceneCamera.transform
            .DOMove(centerPoint.position, durationToMidPoint)
            .SetEase(easeToMidPoint).SetAutoKill();

        
        moveTween.onComplete += () =>
        {
            // The handler takes over the camera from the center point and also receives the fade;
            // if the handler is null, this call throws when the move ends.
            choosAnimationHandler.StartAnimation(changeSceneCamera.transform , fadeAnimation);
        };
        
    }
    
    public void ChangeSceneToMainMenu(Action<bool> funcOnComplete)
    {
        screenShoot.MakeScreenShot();
        
        inGameCamera.SetActive(false);
        changeSceneCamera.SetActive(true);

        inGameCamera.tag = "Untagged";
        changeSceneCamera.tag = "MainCamera";
        
        changeSceneCamera.transform.SetPositionAndRotation(nearPlanePoint.position, nearPlanePoint.rotation);
        fitPlaneToCamera.FitPlaneToCameraNear();
        
        changeSceneCamera.transform
            .DORotateQuaternion(centerPoint.rotation, durationToMidPoint)
            .SetEase(easeToMidPoint).SetAutoKill();
        var moveTween = changeSceneCamera.transform
            .DOMove(centerPoint.position, durationToMidPoint)
            .SetEase(easeToMidPoint).SetAutoKill();

        
        moveTween.onComplete += () =>
        {
            // MainMenueManager passes ChangeMode here, so true switches it into main-menu mode
            // once the camera arrives.
            funcOnComplete.Invoke(true);
            screenShoot.MakeBlack();
        };
    }
}
