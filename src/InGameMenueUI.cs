/*
 * Hides this menu panel when the scene starts. Its public methods either return to the main menu
 * through the menu manager or reload the active scene by its build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InGameMenueUI : MonoBehaviour
{
        [SerializeField]
        private SceneHandler sceneHandler;

        [SerializeField]
        private MainMenueManager mainMenue;
        private void Start()
        {
                // The panel starts hidden, so something outside this class has to activate it.
                gameObject.SetActive(false);
        }

        public void LoadStartMenu()
        {
                mainMenue.GoToMainMenu();
                print("to main menu");
        }

        public void RestartLevel()
        {
                sceneHandler.LoadSceneByIndex(SceneManager.GetActiveScene().buildIndex);
        }

}
