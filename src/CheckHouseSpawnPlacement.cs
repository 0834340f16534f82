/*
 * When the save manager's UsedDoor flag is set, puts the player at this object's position and
 * rotation. It then clears the flag so that later loads keep the scene's default spawn.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class CheckHouseSpawnPlacement : MonoBehaviour
{
    [SerializeField]
    private GameObject player;
    private FirstPersonController controller;
    private SaveInformation save;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        save = GameObject.FindGameObjectWithTag("SaveManager").GetComponent<SaveInformation>();
        controller = player.GetComponent<FirstPersonController>();
        if (save.UsedDoor)
        {
            player.transform.position = transform.position;
            player.transform.rotation = transform.rotation;
            save.UsedDoor = false;
        }
    }

}
