using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one of four battery sprites; the bands are above 75, 41–75, 1–40 and 0 or less.
/// </summary>
public class BatteryImageController : MonoBehaviour
{
    public Sprite[] BatterySprites;
    private Image image;
    private SmartphoneController controller;
    // Start is called before the first frame update
    void Start()
    {
        //get image components from the images inside the healthbar
        image = GetComponent<Image>();
        controller = GetComponentInParent<SmartphoneController>();
    }

    // Update is called once per frame
    void Update()
    {
        if(controller.BatteryLevel > 75)//full battery
        {
            image.sprite = BatterySprites[0];
        }
        else if( controller.BatteryLevel > 40 && controller.BatteryLevel <= 75 )// almost full battery
        {
            image.sprite = BatterySprites[1];
        }
        else if( controller.BatteryLevel > 0 && controller.BatteryLevel <= 40 )//nearly empty battery
        {
            image.sprite = BatterySprites[2];
        }
        else if( controller.BatteryLevel <= 0)// empty battery
        {
            // BatterySprites must have at least four entries, or this throws.
            image.sprite = BatterySprites[3];
        }
    }
}
