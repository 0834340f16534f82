/*
 * Shows a completion mark for one save slot. It reloads that slot's PlayerData on enable and on
 * every frame, and uses NumberOfFreedSpirits as the index into marks, so marks needs an entry for
 * every possible count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompletionMarks : MonoBehaviour
{

    public List<Sprite> marks = new List<Sprite>();
    
    public Image image;

    public int saveFileNumber;
    public int spiritNum;

    private PlayerData data;

    void Start()
    {
        image = GetComponent<Image>();
    }

    private void OnEnable()
    {
        LoadData();
    }

    void Update()
    {
        LoadData();

        if (data != null)
        {
            spiritNum = data.NumberOfFreedSpirits;

            image.sprite = marks[spiritNum];
        }
        

    }

    private void LoadData()
    {
        data = SaveSystem.LoadPlayer(saveFileNumber);
    }
}
