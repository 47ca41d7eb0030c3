/*
 * Serializable definition of an actor trait: display text and icon, a category, the ids of traits
 * it is opposite to, and stats tied to it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ActorTraitArtifact : Artifact
{
    public string name;
    public string description;
    public Sprite icon;

    public ActorTraitCategory category;

    public List<string> oppositeTraitIds = new List<string>();
    public Stats stats = new Stats(); // Stats to apply when trait is active

    public ActorTraitArtifact(string id) : base(id) { }
}
