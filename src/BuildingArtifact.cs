/*
 * Serializable building definition with name, description, category, era, a buildable flag that
 * defaults to true, stats, and resource id and amount costs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BuildingArtifact : Artifact
{
    public string displayName;
    public string description;
    public BuildingCategory category;
    public Era era;
    public bool canBeBuilt = true;

    public List<ResourceCost> resourcesToBuild = new List<ResourceCost>();
    public Stats stats = new Stats();

    public BuildingArtifact(string id) : base(id) { }
}

[System.Serializable]
public class ResourceCost
{
    public string id;
    public int amount;
}
