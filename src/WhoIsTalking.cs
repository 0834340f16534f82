/*
 * Asset describing a speaker's dialogue background, voice clip and font.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Character", menuName = "New Character Talking Template")]
public class WhoIsTalking : ScriptableObject
{
    public Sprite TextBackGround;
    public AudioClip TalkingAudioClip;

    public Font font;
}
