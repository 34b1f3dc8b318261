/*
 * Lets the player pick a level by pointing at it. Each frame it casts a ray from the main camera
 * through the mouse position and shows the sceneToLoad of any ChoosAnimationhandler hit within 5
 * units. A left click on that handler starts its animation. The inspector list of handlers also
 * serves name lookups from MainMenueManager.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class SelectLevelManager : MonoBehaviour
{
    [SerializeField] private DOTweenAnimation fadeAnimation;
    [SerializeField] private TMP_Text tmpText;
    
    [SerializeField] private ChoosAnimationhandler[] scenesAnimations;

    private void Start()
    {
        tmpText.text = "";
    }

    void Update()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // The label is cleared every frame, so it shows only while the cursor rests on a handler.
        tmpText.text = "";
        
        if (Physics.Raycast(ray, out var hit, 5))
        {
            var choosAnimationHandler = hit.transform.GetComponent<ChoosAnimationhandler>();

            if (choosAnimationHandler != null)
            {
                
                // GetMouseButtonDown is true only on the frame of the press, so holding the button
                // does not restart the animation.
                if(Input.GetMouseButtonDown(0))
                    choosAnimationHandler.StartAnimation(Camera.main.transform , fadeAnimation); 
                
                tmpText.text = choosAnimationHandler.sceneToLoad;
            }
            
        }
    }

    public ChoosAnimationhandler GetAnimationFromSceneName(string sceneName)
    {
        foreach (var scenesAnimation in scenesAnimations)
        {
            if(scenesAnimation.sceneToLoad == sceneName)
                return scenesAnimation;
        }

        // Returns null when no listed handler has exactly this name; the comparison is
        // case-sensitive.
        return null;
    }
    
    
    
}
