/*
 * Captures one frame of the in-game camera into a shared RenderTexture and can release it again.
 * Awake caps the frame rate, switches to full screen at the display's native resolution and
 * resizes the texture to match.
 */
using UnityEngine;

public class ScreenShoot : MonoBehaviour
{
    [SerializeField] private RenderTexture _texture; 
    [SerializeField] private Camera inGameCamera;
    
    private void Awake()
    {
        Application.targetFrameRate = 60;
        Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, true);
        
        _texture.width = Display.main.systemWidth;
        _texture.height = Display.main.systemHeight;
        // Releasing after the resize drops any buffer allocated at the old size, so the next use
        // allocates at the display size.
        _texture.Release();
    }

    [ContextMenu("Make")]
    public void MakeScreenShot()
    {
        // The camera is pointed at the texture only for this manual Render and then back at the
        // screen, so normal rendering is unchanged.
        inGameCamera.targetTexture = _texture;
        inGameCamera.Render();
        inGameCamera.targetTexture = null;
    }

    public void MakeBlack()
    {
        _texture.Release();
    }
}
