/*
 * Drives one spawned information popup. It starts invisible, Init sets its text and anchor and
 * fades it in, and FadeOutAndDestroy reverses the fade and removes the popup after the fade
 * duration. Each frame it stretches a line from the anchor's screen position to the point element
 * and mirrors the popup so that it faces away from the anchor.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class InformationPopUpPref : MonoBehaviour
{
    public TMP_Text informationText;
    public RectTransform point;
    public RectTransform line;
    public DOTweenAnimation fadeAnimation;
        

    private Transform _lineStartTra;

    private void Awake()
    {
        GetComponent<CanvasGroup>().alpha = 0;
    }

    public void Init(string text, Transform lineStartTra)
    { 
        _lineStartTra = lineStartTra;
        informationText.text = text;
        fadeAnimation.DOPlayForward();
    }

    public void FadeOutAndDestroy()
    {
        fadeAnimation.DOPlayBackwards();
        Destroy(gameObject, fadeAnimation.duration);
    }
    
    private void Update()
    {
        UpdateLine();
        TryFlip();
    }

    private void UpdateLine()
    {
        Vector3 lineStartPositon = Camera.main.WorldToScreenPoint(_lineStartTra.position);
        // The line rect sits midway between the anchor's screen point and the point element, is as
        // long as their distance and is 5 units thick.
        line.transform.position = (lineStartPositon + point.position) / 2;
        
        Vector3 relativePositon =  point.position - lineStartPositon;
        
        
        
        line.sizeDelta = new Vector3(relativePositon.magnitude, 5);
        // The rotation is atan(y/x) in degrees, so an offset of (100, 100) gives 45.
        line.transform.rotation = Quaternion.Euler(
            new Vector3(0, 0, 180 * Mathf.Atan(relativePositon.y/relativePositon.x)/Mathf.PI)
        );
    }

    private void TryFlip()
    {
        Vector3 lineStartPositon = Camera.main.WorldToScreenPoint(_lineStartTra.position);
        Vector3 offsetDir = (transform.position - lineStartPositon).normalized;
        // The popup flips when it lies right of the anchor with a positive x scale, or left of it
        // with a negative one, so it ends up negative on the right and positive on the left.
        if (( offsetDir.normalized.x > 0 && transform.localScale.x > 0) || ( offsetDir.normalized.x < 0 && transform.localScale.x < 0 ))
        {
            Flip();
        }
    }

    private void Flip()
    {
        RectTransform rect = GetComponent<RectTransform>();
        rect.localScale = new Vector3(-1 * rect.localScale.x,1,1);

        // The text is negated as well, so that under the mirrored parent it still reads
        // unmirrored.
        rect = informationText.rectTransform;
        rect.localScale = new Vector3(-1 * rect.localScale.x,1,1);
        
    }

    
}
