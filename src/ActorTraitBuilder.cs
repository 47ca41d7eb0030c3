/*
 * Configures an ActorTraitArtifact created from the given id. Each method writes one field or list
 * entry on instance and returns the same builder, so calls can be chained in any order.
 */
using UnityEngine;

public class ActorTraitBuilder : ArtifactBuilder<ActorTraitBuilder, ActorTraitArtifact>
{
    public ActorTraitBuilder(string id) : base(new ActorTraitArtifact(id)) { }

    public ActorTraitBuilder SetName(string name)
    {
        instance.name = name;
        return this;
    }

    public ActorTraitBuilder SetDescription(string desc)
    {
        instance.description = desc;
        return this;
    }

    public ActorTraitBuilder SetIcon(Sprite icon)
    {
        instance.icon = icon;
        return this;
    }

    public ActorTraitBuilder SetCategory(ActorTraitCategory category)
    {
        instance.category = category;
        return this;
    }

    public ActorTraitBuilder AddOpposite(string traitId)
    {
        // Skips ids already listed, so adding the same opposite twice keeps a single entry.
        if (!instance.oppositeTraitIds.Contains(traitId))
            instance.oppositeTraitIds.Add(traitId);

        return this;
    }
    /// <summary>
    /// The three SetStat overloads differ only in value type. Each passes name and value straight
    /// to stats.Set, so what a repeated stat name does depends on that method.
    /// </summary>
    public ActorTraitBuilder SetStat(string statName, int value)
    {
        instance.stats.Set(statName, value);
        return this;
    }
    public ActorTraitBuilder SetStat(string statName, float value)
    {
        instance.stats.Set(statName, value);
        return this;
    }
    public ActorTraitBuilder SetStat(string statName, string value)
    {
        instance.stats.Set(statName, value);
        return this;
    }
}
