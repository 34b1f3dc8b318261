/*
 * Each Escape press toggles the in-game menu object on or off and plays the menu sound either way.
 */
using Music_SFX;
using UnityEngine;

public class ManageGameMenueAndText : MonoBehaviour
{
    [SerializeField] private GameObject _inGameMenueUI;
    [SerializeField] private SoundEmitter openMenuSound;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            _inGameMenueUI.SetActive(!_inGameMenueUI.activeSelf);
            openMenuSound.PlaySound();
        }
    }
}
