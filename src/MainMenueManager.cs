/*
 * Coordinates leaving the current view. It switches between the level-select manager and the
 * scene-change manager, hides every canvas, turns off the TubeTV effect and hands the camera work
 * to ChangeSceneManager. ChangeSceneCoolOutIn looks up the handler for a scene name and runs the
 * styled transition. GoToMainMenu runs the menu transition with ChangeMode as its callback, so
 * main-menu mode turns on when the camera arrives. A flag lets only the first of these calls run,
 * and that call raises OnGoToMainMenu.
 */
using System;
using TubeTV;
using UnityEngine;

public class MainMenueManager : MonoBehaviour
{
    /// <summary>
    /// Start applies this value, so the scene opens in either mode depending on the inspector
    /// setting.
    /// </summary>
    [SerializeField] private bool isMainMenuMode = false;

    [SerializeField] private ChangeSceneManager changeSceneManager;
    [SerializeField] private SelectLevelManager selectLevelManager;
    
    public Action OnGoToMainMenu;
    
    void Start()
    {
        ChangeMode(isMainMenuMode);
    }

    /// <summary>
    /// Nothing here clears this flag, so once one transition has started, later requests on this
    /// object return early.
    /// </summary>
    private bool alreadyCalled = false;

    public void ChangeSceneCoolOutIn(string sceneName)
    {
        if(alreadyCalled) 
            return;

        DeactivateAllCanvases();
        ChangeMode(false);
        
        // The handler comes from the level-select list; an unmatched name gives null to the
        // transition.
        changeSceneManager.ChangeSceneWithStyleOutIn(selectLevelManager.GetAnimationFromSceneName(sceneName));
        TubeTVConfigurator.Instance.DisableEffect();
        alreadyCalled = true;
        
        OnGoToMainMenu?.Invoke();
    }

    public void GoToMainMenu()
    {
        if(alreadyCalled) 
            return;
        
        DeactivateAllCanvases();
        
        changeSceneManager.ChangeSceneToMainMenu(ChangeMode);
        TubeTVConfigurator.Instance.DisableEffect();
        alreadyCalled = true;
        
        OnGoToMainMenu?.Invoke();
    }
    
    private void ChangeMode(bool isMaineMenuMode)
    {
        if (isMaineMenuMode)
        {
            changeSceneManager.gameObject.SetActive(false);
            selectLevelManager.gameObject.SetActive(true);
        }
        else
        {
            changeSceneManager.gameObject.SetActive(true);
            selectLevelManager.gameObject.SetActive(false);
        }
    }

    [ContextMenu("TestGoToMainMenu")]
    public void TestGoToMainMenu()
    {
        GoToMainMenu();
    }
    
    [ContextMenu("TestChangeSceneColoOutIn")]
    public void TestChangeSceneColoOutIn()
    {
        ChangeSceneCoolOutIn("Tutorial");
    }

    private void DeactivateAllCanvases()
    {
        // By default FindObjectsOfType returns only active objects, so canvases that are already
        // hidden are left alone.
        var canvases = FindObjectsOfType<Canvas>();
        foreach (var canvas in canvases)
        {
            canvas.gameObject.SetActive(false);
        }
    }
}
