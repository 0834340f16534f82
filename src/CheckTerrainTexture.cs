using UnityEngine;

/// <summary>
/// Keeps track of the terrain under the player and reads the weight of each of its texture layers
/// at the player's position.
/// </summary>
public class CheckTerrainTexture : MonoBehaviour
{
    public Terrain currentTerrain;
    public float[] textureValues = new float[6];

    void Awake()
    {
        FindCurrentTerrain();
    }

    void Update()
    {
        FindCurrentTerrain();
    }

    void FindCurrentTerrain()
    {
        foreach (Terrain terrain in Terrain.activeTerrains)
        {
            Vector3 local = transform.position - terrain.transform.position;
            Vector3 size = terrain.terrainData.size;
            if (local.x >= 0 && local.x <= size.x && local.z >= 0 && local.z <= size.z)
            {
                currentTerrain = terrain;
                return;
            }
        }
    }

    public void GetTerrainTexture()
    {
        TerrainData data = currentTerrain.terrainData;
        Vector3 local = transform.position - currentTerrain.transform.position;
        int x = (int)Mathf.Clamp(local.x / data.size.x * data.alphamapWidth, 0, data.alphamapWidth - 1);
        int z = (int)Mathf.Clamp(local.z / data.size.z * data.alphamapHeight, 0, data.alphamapHeight - 1);

        float[,,] weights = data.GetAlphamaps(x, z, 1, 1);
        for (int i = 0; i < data.alphamapLayers && i < textureValues.Length; i++)
        {
            textureValues[i] = weights[0, 0, i];
        }
    }
}
