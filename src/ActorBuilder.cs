/*
 * Fluent builder that fills one ActorArtifact. Each setter writes into the wrapped instance and
 * returns the same builder so calls chain, and Build hands back that instance.
 */
using UnityEngine;

public class ActorBuilder : ArtifactBuilder<ActorBuilder, ActorArtifact> {
    public ActorBuilder(string id) : base(new ActorArtifact(id)) {}

    public ActorBuilder SetName(string name) { instance.displayName = name; return this; }
    public ActorBuilder SetSprite(Sprite sprite) { instance.sprite = sprite; return this; }
    /// <summary>
    /// Appends without checking, so adding the same behavior twice lists it twice.
    /// </summary>
    public ActorBuilder AddBehavior(AIBehavior behavior) { instance.defaultBehaviors.Add(behavior); return this; }
    public ActorBuilder SetSizeID(string sizeid) { instance.sizeid = sizeid; return this; }
    public ActorBuilder SetSpeciesID(string speciesid) { instance.speciesArtifactId = speciesid; return this; }
    public ActorBuilder SetNameTemplate(string template) { instance.nametemplateid = template; return this; }
    /// <summary>
    /// The three SetStat overloads differ only in value type; each forwards to Stats.Set on the
    /// artifact's own stats.
    /// </summary>
    public ActorBuilder SetStat(string statName, int value) { instance.stats.Set(statName, value); return this; }
    public ActorBuilder SetStat(string statName, float value) { instance.stats.Set(statName, value); return this; }
    public ActorBuilder SetStat(string statName, string value) { instance.stats.Set(statName, value); return this; }
    public ActorBuilder IsBlob(bool value) { instance.isblobby = value; return this; }
    /// <summary>
    /// Trait ids are appended as given; duplicates are not filtered.
    /// </summary>
    public ActorBuilder AddTrait(string traitId) { instance.traitIds.Add(traitId); return this; }
}
