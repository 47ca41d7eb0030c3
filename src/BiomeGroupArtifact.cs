/*
 * Serializable group that names a set of biomes by their ids.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BiomeGroupArtifact : Artifact
{
    public List<string> biomeIds = new List<string>();

    public BiomeGroupArtifact(string id) : base(id) { }
}
