/*
 * Configures a shared TubeTV material loaded from Resources. The first instance to wake becomes
 * the static Instance, writes its inspector values into the material, and switches the effect on
 * or off through a shader keyword plus a global volume object. Static setters change single
 * material properties at runtime, clamping intensity and speed to the range 0 to 1, and on destroy
 * the active instance writes its defaults back.
 */
using UnityEngine;

namespace TubeTV
{
    public class TubeTVConfigurator : MonoBehaviour
    {
        [SerializeField] private bool shaderEnabled = true;
        [Header("TubeTV")][SerializeField] private int numberOfScanningLines = 40;
        [Range(0f, 1f)][SerializeField] private float scanningLineIntensity = 6f;
        [Range(0f, 1f)][SerializeField] private float scanningLineSpeed = 0.6f;
        [SerializeField] private Color32 defaultOverlayColor = new Color32(180, 240, 206, 1);
        [Header("Exit Behavior")]
        [SerializeField] private bool resetBackToDefaultValuesAtTheEnd = true;
        [Header("Global Volume")]
        [SerializeField] private GameObject globalVolume;

        /// <summary>
        /// Set by the first configurator to wake. Later ones return early in Awake and neither load
        /// the material nor apply their own values.
        /// </summary>
        public static TubeTVConfigurator Instance;
        
        private const string TubeTVMaterialRelativePath = "TubeTV/TubeTVEffectMat";

        private static readonly int NumberOfScanningLinesID = Shader.PropertyToID("_NumberOfScanningLines");
        private static readonly int ScanningLineIntensityID = Shader.PropertyToID("_ScanningLineIntensity");
        private static readonly int ScanningLineSpeedID = Shader.PropertyToID("_ScanningLineSpeed");
        private static readonly int OverlayColorID = Shader.PropertyToID("_OverlayColor");

        /// <summary>
        /// Static, so the Change methods work without an instance reference, but an instance must
        /// have woken first to load it.
        /// </summary>
        private static Material _tubeTVMaterial;
        private const string Enabled = "_ENABLED";

        private void Awake()
        {
            if (Instance != null)
            {
                return;
            }

            Instance = this;

            _tubeTVMaterial = Resources.Load<Material>(TubeTVMaterialRelativePath);

            // Defaults are written before the enabled check, so the material holds this
            // component's values even when the effect starts disabled.
            ApplyDefaultValues();

            if (!shaderEnabled)
            {
                DisableEffect();
                return;
            }

            EnableEffect();
        }

        private void ApplyDefaultValues()
        {
            _tubeTVMaterial.SetColor(OverlayColorID, (Color)defaultOverlayColor);
            _tubeTVMaterial.SetFloat(NumberOfScanningLinesID, numberOfScanningLines);
            _tubeTVMaterial.SetFloat(ScanningLineIntensityID, scanningLineIntensity);
            _tubeTVMaterial.SetFloat(ScanningLineSpeedID, scanningLineSpeed);
        }


        [ContextMenu("enable")]
        public void EnableEffect()
        {
            _tubeTVMaterial.EnableKeyword(Enabled);
            // The effect counts as on only when both the keyword and the volume object are active,
            // and these two calls keep them in step.
            globalVolume.SetActive(true);
        }

        [ContextMenu("disable")]
        public void DisableEffect()
        {
            _tubeTVMaterial.DisableKeyword(Enabled);
            globalVolume.SetActive(false);
        }

        public static void ChangeOverlayColorTo(Color color)
        {
            _tubeTVMaterial.SetColor(OverlayColorID, color);
        }

        public static void ChangeScanningLineNumberTo(int number)
        {
            // Written as a float, the same property type that ApplyDefaultValues sets.
            _tubeTVMaterial.SetFloat(NumberOfScanningLinesID, number);
        }

        public static void ChangeScanningLineIntensityTo(float intensity)
        {
            // Out-of-range input is clamped, so 1.5 becomes 1 and -0.2 becomes 0.
            intensity = Mathf.Clamp(intensity, 0f, 1f);
            _tubeTVMaterial.SetFloat(ScanningLineIntensityID, intensity);
        }

        public static void ChangeScanningLineSpeedTo(float speed)
        {
            speed = Mathf.Clamp(speed, 0f, 1f);
            _tubeTVMaterial.SetFloat(ScanningLineSpeedID, speed);
        }

        /// <summary>
        /// Restoring defaults on destroy keeps runtime changes from staying in the material asset.
        /// Only the active instance restores them, so a second configurator leaves them alone.
        /// </summary>
        private void OnDestroy()
        {
            if (resetBackToDefaultValuesAtTheEnd && Instance == this)
            {
                ApplyDefaultValues();
            }
        }
    }
}
