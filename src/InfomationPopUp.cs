/*
 * Shows an information popup while a Player-tagged collider is inside this trigger: entering
 * spawns a popup under the canvas at the on-screen position of popupTra, and exiting fades it out
 * and destroys it.
 */
using UnityEngine;

public class InfomationPopUp : MonoBehaviour
{
    [SerializeField] private Canvas canvas;
    [SerializeField] private InformationPopUpPref uiPref;
    [SerializeField] [TextArea] private string textToDisplay;
    [SerializeField] private Transform popupTra;

    private InformationPopUpPref _currentUI;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;

        Vector3 screenPos = Camera.main.WorldToScreenPoint(popupTra.position);
        screenPos.z = 0;
        // Re-entering before the previous popup is gone replaces it, so only one stays alive.
        if ( _currentUI != null)
            Destroy(_currentUI.gameObject);

        _currentUI = Instantiate(uiPref, screenPos, Quaternion.identity, canvas.transform);
        _currentUI.Init(textToDisplay, transform);
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        _currentUI.FadeOutAndDestroy();
    }
}
