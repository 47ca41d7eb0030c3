/*
 * Configures a BuildingArtifact created from an id with one chained setter per field. Each setter
 * writes to instance and returns the builder.
 */
using UnityEngine;

public class BuildingBuilder : ArtifactBuilder<BuildingBuilder, BuildingArtifact>
{
    public BuildingBuilder(string id) : base(new BuildingArtifact(id)) { }

    public BuildingBuilder SetName(string name)
    {
        // Fills displayName, which BuildingView later shows as the tooltip title.
        instance.displayName = name;
        return this;
    }

    public BuildingBuilder SetDescription(string description)
    {
        instance.description = description;
        return this;
    }
    public BuildingBuilder AddResourceToBuild(string resourceId, int amount)
    {
        // Appends one cost entry per call without merging, so the same resource id given twice
        // yields two entries.
        instance.resourcesToBuild.Add(new ResourceCost { id = resourceId, amount = amount });
        return this;
    }
    // Int-specific:
    public BuildingBuilder SetStat(string statName, int value)
    {
        instance.stats.Set(statName, value);
        return this;
    }

    // Float-specific:
    public BuildingBuilder SetStat(string statName, float value)
    {
        instance.stats.Set(statName, value);
        return this;
    }

    // String-specific:
    public BuildingBuilder SetStat(string statName, string value)
    {
        instance.stats.Set(statName, value);
        return this;
    }
    /// <summary>
    /// canBeBuilt, era and category are plain overwrites, so the last call wins.
    /// </summary>
    public BuildingBuilder SetCanBeBuilt(bool value)
    {
        instance.canBeBuilt = value;
        return this;
    }
    public BuildingBuilder SetEra(Era era)
    {
        instance.era = era;
        return this;
    }
    public BuildingBuilder SetCategory(BuildingCategory cat)
    {
        instance.category = cat;
        return this;
    }

}
