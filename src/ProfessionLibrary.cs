/*
 * Registers three professions with ArtifactManager. Two of them attach a behavior object, and
 * factory_worker also names stonefactory as its required building, which the human species lists
 * among its buildings.
 */
using UnityEngine;

public class ProfessionLibrary : ArtifactLibrary
{
    public override int Priority => 70;
    public override void Register()
    {
        ArtifactManager.Instance.Register(
            new ProfessionBuilder("lumberjack")
                .SetName("Lumberjack")
                .Build()
        );

        ArtifactManager.Instance.Register(
            new ProfessionBuilder("construction_worker")
                .SetName("Construction Worker")
                .AddBehavior(new ConstructionWorkerBehavior())
                .Build()
        );

        ArtifactManager.Instance.Register(
            new ProfessionBuilder("factory_worker")
                .SetName("Factory Worker")
                .AddBehavior(new FactoryWorker())
                .SetRequiredBuilding("stonefactory")
                .Build()
        );

    }

}
