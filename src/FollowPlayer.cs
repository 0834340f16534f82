/*
 * Places a rain object over whichever terrain the player is currently on. Start reads the camera
 * volume's color grading. If spirit 5 or 6 is enabled or FourthCutsceneEnabled is set, it applies
 * newColour as the color filter, marks the scene as raining, turns on the first two children and
 * records the player's current terrain. Update then watches CheckTerrainTexture.currentTerrain and
 * calls UpdateLocation each time it changes.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;


public class FollowPlayer : MonoBehaviour
{

    public GameObject player;

    public SpiritManagmentSystem spiritManagment;

    private bool isRaining;

    private PostProcessVolume volume;

    public float gammaValue;
    private float oldGamma;

    [ColorUsage(true, true)]
    public Color oldColour;
    
    [ColorUsage(true, true)]
    public Color newColour;

    public CheckTerrainTexture terrain;

    private Terrain newTerrain;

    private void Start()
    {
        spiritManagment = GameObject.FindGameObjectWithTag("SpiritManager").GetComponent<SpiritManagmentSystem>();
        terrain = player.GetComponent<CheckTerrainTexture>();

        volume = Camera.main.GetComponent<PostProcessVolume>();

        // oldColour is read from the profile before newColour can be written over it.
        oldColour = volume.profile.GetSetting<ColorGrading>().colorFilter.value;
        oldGamma = volume.profile.GetSetting<ColorGrading>().gamma.value.w;
        
        
        if (spiritManagment.Spirits[5].IsEnabled ||
            spiritManagment.Spirits[6].IsEnabled ||
            spiritManagment.FourthCutsceneEnabled)
        {
            volume.profile.GetSetting<ColorGrading>().colorFilter.value = newColour;
            isRaining = true;

            transform.GetChild(0).gameObject.SetActive(true);
            transform.GetChild(1).gameObject.SetActive(true);
            
            // Recording the terrain here means Update moves the object only after the player
            // reaches a different terrain.
            newTerrain = terrain.currentTerrain;
        }
        else
        {
            volume.profile.GetSetting<ColorGrading>().gamma.value.w = oldGamma;
        }
    }

    private void Update()
    {
        if (terrain.currentTerrain != newTerrain)
        {
            UpdateLocation();

            newTerrain = terrain.currentTerrain;
        }
    }

    void UpdateLocation()
    {
        transform.position = terrain.currentTerrain.transform.position;

        // The terrain's centre: a terrain at x 100 with size 500 gives newX 350.
        float newX = transform.position.x + (terrain.currentTerrain.terrainData.size.x / 2);
        float newZ = transform.position.z + (terrain.currentTerrain.terrainData.size.z / 2);

        // Without rain the object stays at the terrain's corner origin; only rain moves it to the
        // centre.
        if (isRaining)
        {
            transform.position = new Vector3(newX, transform.position.y, newZ);
        }



    }
        
    

}
