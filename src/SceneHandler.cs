using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by build index for menu buttons.
/// </summary>
public class SceneHandler : MonoBehaviour
{
    public void LoadSceneByIndex(int index)
    {
        SceneManager.LoadScene(index);
    }
}
