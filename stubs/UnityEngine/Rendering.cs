// Stand-in for the game engine's render pipeline modules (UnityEngine.Rendering Volume and its
// profile, UnityEngine.Rendering.Universal Light2D and Vignette). Nothing is drawn; each keeps the
// values that the scripts set and read. Own code, written from the game's calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public class VolumeComponent { }

    public class ClampedFloatParameter
    {
        public float value;
        public bool overrideState;
        public void Override(float x) { overrideState = true; value = x; }
    }

    public class VolumeProfile
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile = new VolumeProfile();
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1;
        public float pointLightOuterRadius = 1;
    }

    public class Vignette : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter();
    }
}
