/*
 * Each time the object is enabled, fires the animator's fadeIn trigger when num is 0 and fadeOut
 * for any other value.
 */
using UnityEngine;

public class FadeCanvasSetter : MonoBehaviour
{
    public int num;
    public Animator anim;
    private void OnEnable()
    {
        anim = GetComponent<Animator>();
        if (num == 0)
        {
            anim.SetTrigger("fadeIn");
        }
        else
        {
            anim.SetTrigger("fadeOut");
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
