/*
 * Shows a line of text when a collider enters this trigger and fades it to clear. Only the first
 * entry has any effect, because it sets once. The scare sound plays only when isScare is set and
 * the JumpScareEnabled preference read at Start is 1 or more.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DreamTextTrigger : MonoBehaviour
{
    public AudioSource audio;
    public string textToDisplay;
    public Text text;
    public bool once;
    public float fadeOutTime;
    Color originalColour;
    /// <summary>
    /// Read once at Start, so a later change in the menu affects only triggers that start
    /// afterwards.
    /// </summary>
    int jumpscareEnabled;
    public bool isScare;

    void Start()
    {
        if (audio == null)
        {
            audio = GetComponent<AudioSource>();
        }
        originalColour = text.color;
        jumpscareEnabled = PlayerPrefs.GetInt("JumpScareEnabled");
    }

    public void FadeOut()
    {
        StartCoroutine(FadeOutRoutine());
    }

    IEnumerator FadeOutRoutine()
    {
        // t runs from 0.01 to fadeOutTime in frame steps. With fadeOutTime 2, half opacity comes
        // around t = 1. The line after the loop forces clear; if fadeOutTime is 0.01 or less, the
        // loop is skipped and the text clears at once.
        for (float t = 0.01f; t < fadeOutTime; t += Time.deltaTime)
        {
            text.color = Color.Lerp(originalColour, Color.clear, Mathf.Min(1, t / fadeOutTime));
            yield return null;
        }
        text.color = Color.clear;
    }

    void OnTriggerEnter(Collider other)
    {
        if (once == false)
        {
            text.color = originalColour;

            once = true;
            if (jumpscareEnabled >= 1 && isScare == true)
            {
                // Plays this object's own AudioSource clip through audio, which can be a different
                // source assigned in the inspector.
                audio.PlayOneShot(GetComponent<AudioSource>().clip);
            }
            if (text.text != null)
            {
                text.text = textToDisplay;
                FadeOut();
            }
        }
    }
}
