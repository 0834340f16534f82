using UnityEngine;
using UnityEngine.UI;

public class DisplayFrameRate : MonoBehaviour
{

    // FPS accumulator - every frame it is added to unscaledDeltaTime
    float deltaTime = 0;
    public Color col;
    /// <summary>
    /// Static, so the flag survives scene reloads. Only the first instance persists, and later
    /// copies destroy themselves.
    /// </summary>
    private static bool created = false;

    bool isOn;
    
    public Toggle toggle;
    
    // Use this for initialization
    void Start()
    {
        if( !created )
        {
            // this is the first instance - make it persist
            DontDestroyOnLoad(this.gameObject);
            created = true;

        } else
        {        

            // this must be a duplicate from a scene reload - DESTROY!
            Destroy(this.gameObject);

        }
        
    }
    
    // Update is called once per frame    
    void Update ()
    {
        if (toggle != null)
        {
            isOn = toggle.isOn;
        }
        // The average freezes while the overlay is off and resumes from the old value when it is
        // turned back on.
        if (isOn)
        {
            // Exponential average with weight 0.1. From 0.020 s, a 0.030 s frame moves it to 0.021
            // s. Unscaled time keeps timeScale changes out of it.
            deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        }
    }

    void OnGUI()
    {
        if (isOn)
        {
            int w = Screen.width, h = Screen.height;
            
            GUIStyle style = new GUIStyle();

            // Row height and font size are 2% of the screen height in integer maths. For example,
            // 1080 gives 21.
            Rect rect = new Rect(0, 0, w, h * 2 / 100);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 2 / 100;
            style.normal.textColor = col;

            float msec = deltaTime * 1000;
            // deltaTime starts at 0, so the first display shows infinite fps. Float division by
            // zero does not throw.
            float fps = 1.0f/deltaTime;
            

            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            GUI.Label(rect, text, style);
        }
    }
}
