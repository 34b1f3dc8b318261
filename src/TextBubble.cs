/*
 * Shows a speech bubble. SaySomething fades it in, replays a text tween with the given string and
 * duration, and loops an icon tween for about as long. FadeInOut fades the canvas group over 0.5
 * seconds and reports the new state through a bool event.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Serializable so that the bool event can be wired in the inspector.
/// </summary>
[System.Serializable]
public class UnityEventBool : UnityEngine.Events.UnityEvent<bool> 
{ 
}

public class TextBubble : MonoBehaviour
{
    [SerializeField] private DOTweenAnimation textAnimation;
    [SerializeField] private DOTweenAnimation iconAnimation;
    [SerializeField] private CanvasGroup canvasGroup;
    
    public UnityEventBool onTextBoxChanged;

    private void Start()
    {
        canvasGroup.alpha = 0;
    }

    public void SaySomething(string text, float duration)
    {
        FadeInOut(true);
        
        textAnimation.endValueString = text;
        textAnimation.duration = duration;
        textAnimation.RecreateTweenAndPlay();

        // Loops are the whole icon cycles that fit into the text time, truncated: 5 s with a 0.5 s
        // icon gives 10, and 2 s with 0.3 s gives 6.
        iconAnimation.loops = (int)(duration * (1 / iconAnimation.duration));
        iconAnimation.RecreateTweenAndPlay();
    }

    public void FadeInOut(bool isFadeIn)
    {
        if (isFadeIn)
        {
            canvasGroup.DOFade(1, 0.5f).SetEase(Ease.OutQuad).SetLoops(1).SetAutoKill();
        }
        else
        {
            canvasGroup.DOFade(0, 0.5f).SetEase(Ease.OutQuad).SetLoops(1).SetAutoKill();
        }
        
        // Listeners are told of the change when the fade starts, not when it ends.
        onTextBoxChanged?.Invoke(isFadeIn);
    }

    [ContextMenu("Fade Out")]
    public void FadeOutText()
    {
        FadeInOut(false);
    }

    [ContextMenu("Text1")]
    public void SaySomethingTest()
    {
        SaySomething("hallo ich bin ein Text 1",2);
    }
    
    [ContextMenu("Text2")]
    public void SaySomethingTest2()
    {
        SaySomething("Ich bin bin bin bin bin ein ein ein ein sehr sehr sehr sehr sehr langer langer langer langer Text Text Text Text Text", 5);
    }
    
}
