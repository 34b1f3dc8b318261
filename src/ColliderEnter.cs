/*
 * Forwards trigger enter and exit by Player-tagged colliders to two UnityEvents wired in the
 * inspector; other colliders are ignored.
 */
using UnityEngine;
using UnityEngine.Events; 

public class ColliderEnter : MonoBehaviour
{
    public UnityEvent OnColliderEnter;
    public UnityEvent OnColliderExit;
    
    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
        OnColliderEnter.Invoke();
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
        OnColliderExit.Invoke();
    }
}
