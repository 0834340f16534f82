/*
 * Runs a dialogue from start to finish. StartDialogue freezes the first-person controller, shows
 * the text canvas and fills five parallel queues from a Dialogue. Each left click while isTalking
 * calls DisplayNextSentence, which takes one entry from each queue and starts TypeSentence.
 * TypeSentence styles the box, may play a voice clip, places the cutscene camera and reveals the
 * sentence one character per frame. When no sentences remain, EndDialogue hides the canvas and
 * camera, restores movement and sets isFinished; other scripts can poll that flag and isTalking.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.Characters.FirstPerson;

public class DialogueManager : MonoBehaviour {


    public GameObject MainPlayerCamera;

    public GameObject TextCanvas;
    public GameObject InteractTextCanvas;
    public Text dialogueText;
    public Image TextBoxSprite;

    public GameObject CutsceneCamera;
    /// <summary>
    /// Counts calls to DisplayNextSentence since StartDialogue, including the final call that ends
    /// the dialogue, so a three-sentence dialogue ends with it at 4.
    /// </summary>
    public int currentSentenceNumber;

    /// <summary>
    /// Parallel queues filled by StartDialogue, where entry n of each belongs to sentence n.
    /// Templates and italic flags are dequeued without a count check, so they need at least one
    /// entry per sentence. Camera positions and audio flags may run short and then default to null
    /// and false.
    /// </summary>
    private Queue<string> sentences;
    private Queue<Transform> CameraTransformPositions;
    private Queue<WhoIsTalking> TalkingTemplates;
    private Queue<bool> isItalic;
    private Queue<bool> isTalkingAudio;

    [HideInInspector]
    public bool isTalking;

    private FirstPersonController controller;

    private AudioSource talkingAudio;

    /// <summary>
    /// Set once the voice clip has played for the current sentence; Update clears it on each click
    /// so the next sentence can play its clip.
    /// </summary>
    private bool AudioOnce;

    [HideInInspector]
    public bool isFinished;


    // Use this for initialization
    void Start () {
        isItalic = new Queue<bool>();
        talkingAudio = GetComponent<AudioSource>();
        sentences = new Queue<string>();
        CameraTransformPositions = new Queue<Transform>();
        TalkingTemplates = new Queue<WhoIsTalking>();
        controller = MainPlayerCamera.GetComponentInParent<FirstPersonController>();
        isTalkingAudio = new Queue<bool>();

    }

    private void Update()
    {
        // A click while a sentence is still typing stops that TypeSentence through
        // StopAllCoroutines, so the rest of the current sentence is never shown and the next one
        // starts instead.
        if (Input.GetMouseButtonDown(0) && isTalking)
        {
            AudioOnce = false;
            DisplayNextSentence();
            TextCanvas.GetComponent<AudioSource>().Play();
        }
    }

    public void StartDialogue(Dialogue dialogue)
    {
        isFinished = false;
        currentSentenceNumber = 0;
        LockPlayerMovement();
        isTalking = true;
        // Clearing first discards entries left over from an earlier dialogue whose camera or audio
        // lists were longer than its sentences, keeping the new entries aligned.
        sentences.Clear();
        TalkingTemplates.Clear();
        CameraTransformPositions.Clear();
        isItalic.Clear();
        isTalkingAudio.Clear();
        TextCanvas.SetActive(true);

        foreach (string sentence in dialogue.sentences)
        {
            sentences.Enqueue(sentence);
        }
        foreach (Transform position in dialogue.CameraPositions)
        {
            CameraTransformPositions.Enqueue(position);
        }
        foreach (WhoIsTalking template in dialogue.TextBoxTemplates)
        {
            TalkingTemplates.Enqueue(template);
        }

        foreach (bool italic in dialogue.isItalic)
        {
            isItalic.Enqueue(italic);
        }

        foreach (bool audio in dialogue.TalkingAudio)
        {
            isTalkingAudio.Enqueue(audio);
        }



        // Shows the first sentence at once; later ones wait for clicks.
        DisplayNextSentence();
    }

    public void DisplayNextSentence()
    {
        currentSentenceNumber++;
        // Checked before any dequeue, so the click after the last sentence ends the dialogue
        // instead of reading empty queues.
        if (sentences.Count == 0)
        {
            EndDialogue();
            return;
        }
        string sentence = sentences.Dequeue();
        WhoIsTalking talkingTemplate = TalkingTemplates.Dequeue();
        bool ItalicText = isItalic.Dequeue();
        bool TalkingAudio = false;
        
        if(isTalkingAudio.Count > 0)
        {
            TalkingAudio = isTalkingAudio.Dequeue();
        }
        else
        {
            TalkingAudio = false;
        }

        Transform location = null;
        if(CameraTransformPositions.Count > 0)
        {
            location = CameraTransformPositions.Dequeue();
        }

        StopAllCoroutines();
        StartCoroutine(TypeSentence(sentence, talkingTemplate,ItalicText,TalkingAudio, location));
    }



    IEnumerator TypeSentence (string sentence, WhoIsTalking Template, bool Italic, bool AudioPlay, Transform location)
    {



        dialogueText.font = Template.font;
        TextBoxSprite.sprite = Template.TextBackGround;
        if (Italic)
        {
            dialogueText.fontStyle = FontStyle.Italic;
        }
        else
        {
            dialogueText.fontStyle = FontStyle.Normal;
        }


        if(AudioPlay && Template.TalkingAudioClip != null && !AudioOnce)
        {
            AudioOnce = true;
            talkingAudio.PlayOneShot(Template.TalkingAudioClip);
        }




        // Without a position for this sentence, the cutscene camera only copies the player camera
        // pose and is not activated here, so an already active cutscene camera shows the player's
        // view.
        if (location != null)
        {
            CutsceneCamera.SetActive(true);
            CutsceneCamera.transform.position = location.position;
            CutsceneCamera.transform.rotation = location.rotation;
        }
        else if(location == null)
        {
            CutsceneCamera.transform.position = MainPlayerCamera.transform.position;
            CutsceneCamera.transform.rotation = MainPlayerCamera.transform.rotation;
        }

        // Reveals one character per frame, so a 30-character sentence takes 30 frames, about half
        // a second at 60 fps.
        dialogueText.text = "";
        foreach (char letter in sentence.ToCharArray())
        {
            

            dialogueText.text += letter;
            yield return null;
        }
    }

    void EndDialogue()
    {
        isFinished = true;
        CutsceneCamera.SetActive(false);
        UnlockPlayerMovement();
        TextCanvas.SetActive(false);
        isTalking = false;
    }

    /// <summary>
    /// Zeroing walk and run speed and mouse sensitivity freezes the player, while
    /// SetCursorLock(false) frees the cursor for clicking.
    /// </summary>
    public void LockPlayerMovement()
    {
        Debug.Log("Locking Player Movement");
        controller.m_MouseLook.SetCursorLock(false);
        controller.m_WalkSpeed = 0;
        controller.m_RunSpeed = 0;
        controller.m_MouseLook.XSensitivity = 0;
        controller.m_MouseLook.YSensitivity = 0;
    }

    /// <summary>
    /// Restores fixed values (speed 5, sensitivity 2), not the ones in place before locking.
    /// </summary>
    public void UnlockPlayerMovement()
    {
        controller.m_MouseLook.SetCursorLock(true);
        controller.m_WalkSpeed = 5;
        controller.m_RunSpeed = 5;
        controller.m_MouseLook.XSensitivity = 2;
        controller.m_MouseLook.YSensitivity = 2;
    }
}
