/*
 * Keeps a child object and this object's BoxCollider switched on or off together, applies
 * initialState in Awake, and offers both an immediate and a delayed switch.
 */
using UnityEngine;

public class ShadowSpot : MonoBehaviour
{
    [SerializeField] private GameObject childObject;
    [SerializeField] private bool initialState = true;
    
    private BoxCollider _boxCollider;

    private void Awake()
    {
        _boxCollider = GetComponent<BoxCollider>();
        
        SetChild(initialState);
    }

    public void SetChild(bool active)
    {
        if (active)
        {
            SetTrue();
        }
        else
        {
            SetFalse();
        }
    }

    public void SetChildAfterTime(bool active, float time)
    {
        if (active)
        {
            // Invoke looks the method up by name after the given seconds, so renaming SetTrue or
            // SetFalse breaks the delayed call, and each repeated call fires separately.
            Invoke("SetTrue", time);
        }
        else
        {
            Invoke("SetFalse", time);
        }
    }

    private void SetTrue()
    {
        childObject.SetActive(true);
        _boxCollider.enabled = true;
    }
    
    private void SetFalse()
    {
        childObject.SetActive(false);
        _boxCollider.enabled = false;
    }
}
