/*
 * Registers a behavior bundle named civ with the same three adult-only behaviors, and the same
 * settings, that the human actor adds one by one.
 */
using UnityEngine;

public class BehaviorLibrary : ArtifactLibrary
{
    public override int Priority => 50;

    public override void Register()
    {
        var manager = ArtifactManager.Instance;

        manager.Register(new BehaviorBuilder("civ")
            .AddBehavior(new TreeFucking() { detectionRange = 40f, AdultOnly = true })
            .AddBehavior(new NationBehavior() { AdultOnly = true })
            .AddBehavior(new CivBehavior() { AdultOnly = true })
            .Build());
    }
}
