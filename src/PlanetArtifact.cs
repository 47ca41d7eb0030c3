/*
 * Serializable planet definition: biome group id, name, description, a system string and a rarity
 * defaulting to 1.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[System.Serializable]
public class PlanetArtifact : Artifact
{
    public string biomeGroupId;
    public string planetName;
    public string description;

    public string system;
    public int rarity = 1;

    public PlanetArtifact(string id) : base(id) { }
}
