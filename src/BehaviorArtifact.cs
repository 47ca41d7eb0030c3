/*
 * Serializable list of default AI behaviors, identified by the inherited id.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BehaviorArtifact : Artifact
{
    public List<AIBehavior> defaultBehaviors = new List<AIBehavior>();

    public BehaviorArtifact(string id) : base(id) { }
}
