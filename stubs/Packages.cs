// Stand-in for the small outside packages the scripts name: TextMesh Pro's text components and Visual
// Scripting's IsUnityNull.
using UnityEngine;

namespace TMPro
{
    [RequireComponent(typeof(RectTransform))]
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace Unity.VisualScripting
{
    public static class UnityObjectUtility
    {
        /// <summary>True for null and for a destroyed Unity object.</summary>
        public static bool IsUnityNull(this object obj) => obj == null || (obj is UnityEngine.Object o && o == null);
    }
}
