/*
 * Builds a BehaviorArtifact from an id; AddBehavior appends to its default behaviors with no
 * duplicate or null check.
 */
using UnityEngine;
public class BehaviorBuilder : ArtifactBuilder<BehaviorBuilder, BehaviorArtifact>
{
    public BehaviorBuilder(string id) : base(new BehaviorArtifact(id)) { }
    public BehaviorBuilder AddBehavior(AIBehavior behavior)
    {
        instance.defaultBehaviors.Add(behavior);
        return this;
    }
}
