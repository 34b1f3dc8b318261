/*
 * Fades a vignette between a "hidden" look and a "seen" look. Start finds the Vignette in the
 * volume's profile and applies the starting state. SetVignette then runs two coroutines over
 * `time` seconds, one for color and one for intensity. `_isSeen` holds the current target, so a
 * request for that same state is ignored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class VignetteChanger : MonoBehaviour
{

    //serialized vars
    public Volume volume;
    public float time = 2;

    public Color hiddenColor;
    public Color seenColor;

    public float hiddenIntensity;
    public float seenIntensity;

    public bool isSeenOnStart;

    //privates
    private int _count = 0;
    /// <summary>
    /// Stays null if TryGet finds no Vignette, and SetVignette then changes nothing.
    /// </summary>
    private Vignette _vg;
    private bool _isSeen = false;

    //funcs

    void Start()
    {
        volume.profile.TryGet<Vignette>(out _vg);
        if (isSeenOnStart)
        {
            _vg.color.value = seenColor;
            _vg.intensity.value = seenIntensity;
            _isSeen = true;
        }
        else
        {
            _vg.color.value = hiddenColor;
            _vg.intensity.value = hiddenIntensity;
            _isSeen = false;
        }
    }

    IEnumerator LerpColor(Color startColor, Color endColor)
    {
        float passedTime = 0;

        while (_vg.color.value != endColor)
        {
            // Color.Lerp clamps t at 1, so the color reaches endColor exactly and the loop ends.
            // With time 2, one second in gives t 0.5, which is halfway.
            _vg.color.value = Color.Lerp(startColor, endColor, passedTime / time);
            passedTime += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator LerpIntesity(float startIntensity, float endIntensity)
    {
        float passedTime = 0;

        // Stops within 0.01 of the target. Mathf.Lerp also clamps, so the intensity reaches
        // endIntensity once passedTime reaches time.
        while (System.Math.Abs(_vg.intensity.value - endIntensity) > 0.01f)
        {
            _vg.intensity.value = Mathf.Lerp(startIntensity, endIntensity, passedTime / time);
            passedTime += Time.deltaTime;
            yield return null;
        }
    }

    [ContextMenu("Seen")]
    public void SetSeen()
    {
        SetVignette(true);
    }

    [ContextMenu("Unseen")]
    public void SetUnseen()
    {
        SetVignette(false);
    }

    public void SetVignette(bool seen)
    {
        if (_vg == null)
        {
            return;
        }
        if (seen && _isSeen)
        {
            return;
        }
        if (!seen && !_isSeen)
        {
            return;
        }
        // A fade still running toward the other state stops, so only the new one writes.
        StopAllCoroutines();
        // Each fade starts from the other state's configured values, not from the vignette's
        // current values.
        if (seen)
        {
            StartCoroutine(LerpColor(hiddenColor, seenColor));
            StartCoroutine(LerpIntesity(hiddenIntensity, seenIntensity));
            _isSeen = true;
        }
        else
        {
            StartCoroutine(LerpColor(seenColor, hiddenColor));
            StartCoroutine(LerpIntesity(seenIntensity, hiddenIntensity));
            _isSeen = false;
        }
    }
}
