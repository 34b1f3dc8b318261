/*
 * ToggleShader flips a flag and writes it to the material's _IsOn as 1 or 0, starting with 1.
 */
using UnityEngine;

public class ShangeGridShaderActive : MonoBehaviour
{
    [SerializeField] private Material gridShader;
    private bool isOn = false;
    
    [ContextMenu("ToggleShader")]
    public void ToggleShader()
    {
        gridShader.SetInt("_IsOn", (isOn = !isOn) ? 1 : 0);
    }
}
