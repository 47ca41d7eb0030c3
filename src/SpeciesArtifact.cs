/*
 * Serializable species definition: display name, trait ids, building ids, the opps id list, and
 * whether it has eras.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpeciesArtifact : Artifact {
    public string displayName;

    public List<string> traitIds = new List<string>();
    public List<string> buildingIds = new List<string>();
    public List<string> opps = new List<string>();

    public bool hasEras;

    public SpeciesArtifact(string id) : base(id) { }
}
