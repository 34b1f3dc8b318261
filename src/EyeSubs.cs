/*
 * Turns this object to face lookAt while the subscribed DetectionWalls report the player as seen.
 * After an unseen report and a delay, it eases the object back to its starting rotation. Look
 * stores the reported value, and on false starts a timer that sets _idleRound after timeUntilReset
 * seconds only if _canSee is still false. Update then either tracks the target while it is within
 * maxAngle of the starting forward direction, or lerps toward baseRotation while idling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EyeSubs : MonoBehaviour
{
    public List<DetectionWall> lookers;
    public float timeUntilReset;
    public float maxAngle = 60f;
    Vector3 forwardVector;
    [SerializeField] public GameObject lookAt;
    protected bool _canSee = false;
    protected bool _idleRound = false;
    Quaternion baseRotation;
    public CanBeSeen cbs;
    public bool flipForwardVector;
    void Awake()
    {
        if (lookers != null)
            foreach (DetectionWall det in lookers)
            {
                det.OnIsSeen.AddListener(Look);
            }
        baseRotation = transform.rotation;
        // The forward direction is stored once, so the tracking cone stays tied to the starting
        // pose rather than turning with the object.
        forwardVector = transform.forward;
        if (flipForwardVector)
        {
            forwardVector = -forwardVector;
        }
        
        
    }

    public virtual void Look(bool seen)
    {
       _canSee = seen;
       if (seen)
       {
          
          CheckForChange();
       }
       else
       {
          // Each false report starts its own timer; a true report in between does not stop it, but
          // the timer checks _canSee when it finishes.
          StartCoroutine(WaitUntilReset());
       }
    }

    public void CheckForChange()
    {
        _idleRound = false;
    }

    void Update()
    {
       if (_canSee)
        {
            CheckForChange();
            // Example: with maxAngle 60, a target 70 degrees off the stored forward leaves the
            // rotation where it is.
            if (Vector3.Angle(lookAt.transform.position - transform.position, forwardVector) < maxAngle)
            {
                transform.LookAt(lookAt.transform.position);
            }
        }
       else if (_idleRound)
        {
            // The lerp eases in by a fraction of the rest of the turn each frame.
            if (Quaternion.Angle(baseRotation, transform.rotation) >=0.1f)
            {
                // Example: at a deltaTime of 0.016 each frame covers about 3 percent of the
                // remaining angle, and turning stops once within 0.1 degrees.
                transform.rotation = Quaternion.Lerp(transform.rotation, baseRotation, Time.deltaTime*2);
            }           
        }
    }

    IEnumerator WaitUntilReset()
    {
        yield return new WaitForSeconds(timeUntilReset);
        if (_canSee)
        {
            _idleRound = false;
        }
        else
        {
            _idleRound = true;
        }
    }

    public void RotateTowardRest()
    {
        
    }
}
