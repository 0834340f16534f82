/*
 * Serializable inspector data for one conversation: sentences plus lists of text box templates,
 * camera positions and flags, which DialogueInteract passes whole to
 * DialogueManager.StartDialogue.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Dialogue
{
     
     [TextArea(1,4)]
     public string[] sentences;
     public List<WhoIsTalking> TextBoxTemplates = new List<WhoIsTalking>();
     public List<Transform> CameraPositions = new List<Transform>();
     public List<bool> isItalic = new List<bool>();
     public List<bool> TalkingAudio = new List<bool>();

}
