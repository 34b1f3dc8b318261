/*
 * Scales this object so that it fills the assigned camera's view at the object's current distance
 * from it.
 */
using UnityEngine;

public class FitPlaneToCameraNearPlane : MonoBehaviour
{
    public Camera camera;

    [ContextMenu("FitPlaneToCameraNear")]
    public void FitPlaneToCameraNear()
    {
        float depth = Vector3.Distance(gameObject.transform.position, camera.transform.position);
        // The frustum height at distance d is 2·tan(fov/2)·d, divided here by 10; example: fov 60
        // and d 10 give 11.55, so the z scale is 1.155, and with aspect 16/9 the x scale is about
        // 2.05.
        float heightScale = 2.0f*Mathf.Tan(0.5f * camera.fieldOfView * Mathf.Deg2Rad) * depth / 10f;
        float widthScale = heightScale * camera.aspect;
        gameObject.transform.localScale = new Vector3(widthScale, 1f, heightScale);
    }
}
