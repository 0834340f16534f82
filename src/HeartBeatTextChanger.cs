/*
 * Mirrors the PerceptionManager heart rate each frame, showing the number on the heart canvas and
 * scaling the animator speed by beats per second.
 */
using UnityEngine;
using TMPro;

public class HeartBeatTextChanger : MonoBehaviour
{
    public TextMeshProUGUI HeartBeatNumberText;
    public Animator anim;
    public GameObject HeartCanvas;
    public PerceptionManager manager;
	// Use this for initialization
	void Start ()
    {
        anim = GetComponent<Animator>();
        HeartBeatNumberText = HeartCanvas.GetComponentInChildren<TextMeshProUGUI>();
        manager = GameObject.FindGameObjectWithTag("HeartbeatController").GetComponent<PerceptionManager>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        HeartBeatNumberText.text = manager.HeartBeatValue.ToString();
        // At 60 the animation plays at normal speed; 120 doubles it.
        anim.speed = manager.HeartBeatValue / 60f;
    }
}
