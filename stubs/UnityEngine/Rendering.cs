// Stand-in for the Universal Render Pipeline's volume types (Volume, VolumeProfile, Vignette): the
// values are kept and readable; nothing is rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile { get; set; }
    }

    public class VolumeProfile : ScriptableObject
    {
        private readonly List<VolumeComponent> _components = new List<VolumeComponent>();

        /// <summary>Adds a component, as the profile asset holds it.</summary>
        public T Add<T>() where T : VolumeComponent
        {
            T component = CreateInstance<T>();
            _components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = _components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
    }

    public class VolumeParameter<T>
    {
        public T value { get; set; }
    }

    public sealed class ColorParameter : VolumeParameter<Color>
    {
    }

    public sealed class ClampedFloatParameter : VolumeParameter<float>
    {
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class Vignette : VolumeComponent
    {
        public ColorParameter color { get; } = new ColorParameter();
        public ClampedFloatParameter intensity { get; } = new ClampedFloatParameter();
    }
}
