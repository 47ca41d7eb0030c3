using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable species trait with name, description, category and opposite trait ids; ActorView
/// matches these ids against its color_ cases.
/// </summary>
[System.Serializable]
public class SpeciesTraitArtifact : Artifact
{
    public string name;
    public string description;
    public SpeciesTraitCategory category;

    public List<string> oppositeTraitIds = new List<string>();

    public SpeciesTraitArtifact(string id) : base(id) { }
}
