using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Applies the brightness slider to the colour grading gamma and saves it to PlayerPrefs.
/// </summary>
public class BrightnessChanger : MonoBehaviour
{
    public Slider slider;
    public PostProcessVolume volume;
    // Start is called before the first frame update
    void Start()
    {
        volume = Camera.main.GetComponent<PostProcessVolume>();
    }

    void OnEnable()
    {
        // On first run the key isn't stored yet, so GetFloat returns 0 and the slider starts at 0.
        slider.value = PlayerPrefs.GetFloat("Brightness");
    }
    // Update is called once per frame
    void Update()
    {
        float brightness = slider.value; //slider value
      
        // Changes the shared profile, so every camera using this volume is affected.
        volume.profile.GetSetting<ColorGrading>().gamma.value.w = brightness;//assign value to post processing
        // This saves the value every frame, including frames where the slider hasn't moved.
        PlayerPrefs.SetFloat("Brightness", brightness); //save brightness data
    }
}
