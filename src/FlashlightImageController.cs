/*
 * Every frame, sets this Image's sprite to the on or off picture according to FlashLightOn on the
 * SmartphoneController found on this object or a parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashlightImageController : MonoBehaviour
{
    public Sprite FlashlightOnSprite;
    public Sprite FlashlightOffSprite;
    Image image;
    SmartphoneController controller;

    void Start()
    {
        image = GetComponent<Image>();
        // GetComponentInParent checks this object first, then its ancestors.
        controller = GetComponentInParent<SmartphoneController>();
    }

    void Update()
    {
        if (controller.FlashLightOn == true)
        {
            image.sprite = FlashlightOnSprite;
        }
        else
        {
            image.sprite = FlashlightOffSprite;
        }
    }
}
