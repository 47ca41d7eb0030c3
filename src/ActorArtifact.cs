/*
 * Serializable data record for one kind of actor: display name, sprite, size and species ids, blob
 * flag, default AI behaviors, base stats, name template id and trait ids.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ActorArtifact : Artifact
{
    public string displayName;
    public Sprite sprite;
    public string sizeid;
    public bool isblobby;
    public string speciesArtifactId;

    public List<AIBehavior> defaultBehaviors = new List<AIBehavior>();
    public Stats stats = new Stats();
    public string nametemplateid = "human_names";
    public List<string> traitIds = new List<string>();

    public ActorArtifact(string id) : base(id) { }
}
