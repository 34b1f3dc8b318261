/*
 * Dissolves and restores a field object by animating the shader float _DesAlf_state, toggling its
 * collider and playing the shield sound. Start puts the state at 1.1. Dissolve turns the collider
 * off, ramps the state from 1 down toward 0 over dissolveTime, then sets it to -0.1. ResAlf turns
 * the collider on, waits half a second, ramps from 0 up toward 1, then sets 1.1. ActivateField
 * jumps straight to the restored state.
 */
using System.Collections;
using UnityEngine;


public class DesAlfObject : MonoBehaviour
{
    public float dissolveTime;
    private Material _mat;

    private void Start()
    {
        // material is this renderer's own copy, so fields sharing the asset fade on their own.
        _mat = GetComponent<Renderer>().material;
        _mat.SetFloat("_DesAlf_state", 1.1f);
    }

    [ContextMenu("Start DesAlf")]
    public void StartDissolve()
    {
        Music_SFX.SoundManager.Instance.PlayShieldSound(true);
        StartCoroutine(Dissolve());
    }

    IEnumerator Dissolve()
    {
        GetComponent<Collider>().enabled = false;
        float currentTime = 0f; 
        while (currentTime < dissolveTime)
        {
            // Example: dissolveTime 2 and currentTime 0.5 give 0.75; a dissolveTime of zero or
            // less skips the loop and goes straight to the final value.
            _mat.SetFloat("_DesAlf_state", 1f - (currentTime / dissolveTime));
            currentTime += Time.deltaTime;
            yield return null;
        }
        _mat.SetFloat("_DesAlf_state", -0.1f);
    }
    
    
    
    [ContextMenu("StartResAlf")]
    public void StartResAlf()
    {
        Music_SFX.SoundManager.Instance.PlayShieldSound(false);
        StartCoroutine(ResAlf());
    }

    IEnumerator ResAlf()
    {
        GetComponent<Collider>().enabled = true;
        float currentTime = 0f; 
        // The collider is already enabled during this wait, before the visual starts to return.
        yield return new WaitForSeconds(0.5f);
        while (currentTime < dissolveTime)
        {
            _mat.SetFloat("_DesAlf_state", (currentTime / dissolveTime));
            currentTime += Time.deltaTime;
            yield return null;
        }
        _mat.SetFloat("_DesAlf_state", 1.1f);
    }

    public void ActivateField()
    {
        GetComponent<Collider>().enabled = true; 
        _mat.SetFloat("_DesAlf_state",1.1f);
    }

}
