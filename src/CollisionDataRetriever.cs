/*
 * Tracks whether this body touches ground by checking contact normals on every collision enter and
 * stay, and exposes the last contact normal it saw.
 */
using UnityEngine;

public class CollisionDataRetriever : MonoBehaviour
{
    public bool OnGround { get; private set; }
    public Vector3 ContactNormal { get; private set; }

    private void OnCollisionEnter(Collision other)
    {
        EvaluateCollision(other);
    }
    
    private void OnCollisionStay(Collision other)
    {
        EvaluateCollision(other);
    }

    private void OnCollisionExit(Collision other)
    {
        OnGround = false;
    }

    private void EvaluateCollision(Collision other)
    {
        OnGround = false;
        foreach (ContactPoint contact in other.contacts)
        {
            ContactNormal = contact.normal;
            // Any contact whose normal points nearly straight up (y of at least 0.9) marks ground.
            // ContactNormal ends as the last contact's normal.
            OnGround |= ContactNormal.y >= 0.9f;
        }
    }
}
