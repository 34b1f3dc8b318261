/*
 * Tells the linked VisionRays when a Player-tagged collider enters this trigger (true) or leaves
 * it (false).
 */
using UnityEngine;

public class EnterVisionCone : MonoBehaviour
{
    [SerializeField] private VisionRays visionRays;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
        visionRays.SetIsInVisionCone(true);
    }

    
    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
        visionRays.SetIsInVisionCone(false);
    }
}
