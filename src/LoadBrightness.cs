/*
 * At Start, writes the saved Brightness preference into the w component of this volume profile's
 * color-grading gamma.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class LoadBrightness : MonoBehaviour
{
    void Start()
    {
        GetComponent<PostProcessVolume>().profile.GetSetting<ColorGrading>().gamma.value.w = PlayerPrefs.GetFloat("Brightness");
    }
    void Update()
    {

    }
}
