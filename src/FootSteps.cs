/*
 * Plays footstep sounds blended by ground type. PlayFootstep asks CheckTerrainTexture to refresh
 * textureValues, then checks each of six texture slots. Every slot with a weight above zero plays
 * a clip from its matching array, using that weight as the volume. One random pitch between 0.8
 * and 1.2 is set per step and shared by all the layered clips.
 */
using UnityEngine;

public class FootSteps : MonoBehaviour
{
    public CheckTerrainTexture terrainTexture;
    public AudioSource source;

    public AudioClip[] stoneClips;
    public AudioClip[] dirtClips;
    public AudioClip[] grassClips;

    private AudioClip previousClip;


    private void Start()
    {
        source = GetComponent<AudioSource>();
        terrainTexture = GetComponent<CheckTerrainTexture>();
    }

    public void PlayFootstep()
    {
        terrainTexture.GetTerrainTexture();
        source.pitch = Random.Range(0.8f, 1.2f);

        if (terrainTexture.textureValues[0] > 0)
        {
            source.PlayOneShot(GetClip(stoneClips), terrainTexture.textureValues[0]);
        }

        if (terrainTexture.textureValues[1] > 0)
        {
            source.PlayOneShot(GetClip(dirtClips), terrainTexture.textureValues[1]);
        }

        if (terrainTexture.textureValues[2] > 0)
        {
            source.PlayOneShot(GetClip(dirtClips), terrainTexture.textureValues[2]);
        }

        if (terrainTexture.textureValues[3] > 0)
        {
            source.PlayOneShot(GetClip(grassClips), terrainTexture.textureValues[3]);
        }

        if (terrainTexture.textureValues[4] > 0)
        {
            source.PlayOneShot(GetClip(grassClips), terrainTexture.textureValues[4]);
        }

        if (terrainTexture.textureValues[5] > 0)
        {
            source.PlayOneShot(GetClip(stoneClips), terrainTexture.textureValues[5]);
        }
    }

    /// <summary>
    /// Picks a random clip and retries up to three more times while it equals the last clip played,
    /// so repeats are rarer but still possible. A one-clip array returns that clip every time, and
    /// previousClip is shared across all three arrays.
    /// </summary>
    AudioClip GetClip(AudioClip[] clipArray)
    {
        int attempts = 3;
        AudioClip selectedClip = clipArray[Random.Range(0, clipArray.Length)];
        while (selectedClip == previousClip && attempts > 0)
        {
            selectedClip = clipArray[Random.Range(0, clipArray.Length)];
            attempts--;
        }

        previousClip = selectedClip;
        return selectedClip;
    }
}
