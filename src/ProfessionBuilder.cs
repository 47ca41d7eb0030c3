/*
 * Configures a ProfessionArtifact from an id with a name, the id of a required building, and a
 * growing list of AI behaviors.
 */
using UnityEngine;
public class ProfessionBuilder : ArtifactBuilder<ProfessionBuilder, ProfessionArtifact>
{
    public ProfessionBuilder(string id) : base(new ProfessionArtifact(id)) { }
    public ProfessionBuilder SetName(string name)
    {
        instance.name = name;
        return this;
    }
    public ProfessionBuilder SetRequiredBuilding(string requiredBuilding)
    {
        instance.requiredBuilding = requiredBuilding;
        return this;
    }
    public ProfessionBuilder AddBehavior(AIBehavior behavior)
    {
        // Each call appends, so adding one behavior twice lists it twice.
        instance.behaviors.Add(behavior);
        return this;
    }
}
