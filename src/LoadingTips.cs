/*
 * Shows one random tip from the list each time the object is enabled; the list needs at least one
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingTips : MonoBehaviour
{
    [TextArea(0, 5)]
    public List<string> tips = new List<string>();

    public Text text;

    private void OnEnable()
    {
        text = GetComponent<Text>();

        text.text = tips[Random.Range(0, tips.Count)];
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
