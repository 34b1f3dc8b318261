/*
 * Swaps sprites on two UI images in response to detection events. The Image on this object shows a
 * seen or not-seen sprite, and the Image on its first child shows a detected or not-detected
 * sprite. Awake finds both images and subscribes OnSeen to every DetectionWall in the list.
 * OnDetect is not subscribed here, so it changes the child image only when called from elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class All_Detect : MonoBehaviour
{
    public List<DetectionWall> detects;
    bool _isSeen = false;
    public Image display;
    public Image canBeDetectedImage;
    public Sprite detection;
    public Sprite Notdetection;
    public VignetteChanger vt;
    public Sprite NotSeenSprite;
    public Sprite SeenSprite;
    void Awake()
    {
        // Both image fields are overwritten here, so whatever is assigned to them in the inspector
        // is replaced, and the object needs at least one child with an Image.
        display = GetComponent<Image>();
        canBeDetectedImage = gameObject.transform.GetChild(0).GetComponent<Image>();
        if(detects != null)
            foreach (DetectionWall det in detects)
            {
                det.OnIsSeen.AddListener(OnSeen);
            }
    }

    public void OnSeen(bool seen)
    {
        if (seen)
        {
            // A repeated true leaves the sprite alone, and every false clears the flag so the next
            // true sets the seen sprite again.
            if(!_isSeen)
            {
                _isSeen = true;
                display.sprite = SeenSprite;
            }
        }
        else
        {
            
            _isSeen = false;
            display.sprite = NotSeenSprite;
        }
    }

    public void OnDetect(bool detected)
    {
        if (detected)
        {
            canBeDetectedImage.sprite = detection;
        }
        else
        {
            canBeDetectedImage.sprite = Notdetection;
        }
    }
}
