/*
 * Runs a timed DOTween fade sequence. FadeToEye takes the black image to 0.9 alpha and slides the
 * eye to local Y 0 over one second. After 1.6 s, FadeOutEye fades fully black and slides the eye
 * down to -400. After another 1.4 s, UnFade optionally respawns the player and fades the image
 * back to transparent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GameOver
{
    public class EyeFade : MonoBehaviour
    {
        [SerializeField] private Image blackFadeImage;
        [SerializeField] private RectTransform eyeImage;

        [SerializeField] private float durationInSeconds = 2f;
    
        [SerializeField] private bool reloadSceneIfSeen = true;
    
        [SerializeField] private RespownObjekt playerRespownObject;

        private Vector3 originalEyePos;

        private void Awake()
        {
            SetBlackFadeImageTransparent();
            originalEyePos = eyeImage.position;
        }
    
        private void SetBlackFadeImageTransparent()
        {
            Color currentColor = blackFadeImage.color;
            blackFadeImage.color = new Color(currentColor.r, currentColor.g, currentColor.b, 0);
        }

        [ContextMenu("eye fade")]
        public void FadeToEye()
        {
            // Puts the eye back at its starting position so that repeated runs begin from the same
            // place.
            eyeImage.position = originalEyePos;
            blackFadeImage.DOFade(0.9f, 1f);
            eyeImage.DOLocalMoveY(0f, 1f);
            Invoke(nameof(FadeOutEye), 1.6f);
        }

        private void FadeOutEye()
        {
            blackFadeImage.DOFade(1f, 1f);
            eyeImage.DOLocalMoveY(-400f, 1f);
            Invoke(nameof(UnFade), 1.4f);
        }
    
        public void UnFade()
        {
            if(reloadSceneIfSeen)
            {
                playerRespownObject.Respown();
            }
            blackFadeImage.DOFade(0f, 1f);
        }
    
    

    }
}
