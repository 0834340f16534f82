// Stand-in for the Post Processing package (UnityEngine.Rendering.PostProcessing): the volume, its
// profile and the three effects the scripts change; each parameter's value is a field.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public class ParameterOverride<T>
    {
        public T value;
    }

    public class FloatParameter : ParameterOverride<float> { }
    public class Vector4Parameter : ParameterOverride<Vector4> { }
    public class ColorParameter : ParameterOverride<Color> { }

    public class PostProcessEffectSettings { }

    public class ColorGrading : PostProcessEffectSettings
    {
        public Vector4Parameter gamma = new Vector4Parameter();
        public ColorParameter colorFilter = new ColorParameter { value = Color.white };
        public FloatParameter saturation = new FloatParameter();
    }

    public class Vignette : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public class PostProcessProfile : Object
    {
        readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            var s = new T();
            settings.Add(s);
            return s;
        }
        public T GetSetting<T>() where T : PostProcessEffectSettings => settings.OfType<T>().FirstOrDefault();
    }

    public class PostProcessVolume : MonoBehaviour
    {
        /// <summary>
        /// A plain field here, so changes go straight to the assigned profile object; in the
        /// package, reading profile gives a copy made for this volume alone.
        /// </summary>
        public PostProcessProfile profile;
    }
}
