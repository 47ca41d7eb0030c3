/*
 * Registers three buildings with wood costs, health and defense stats, and whether players may
 * place them. The campfire costs 0 wood and cannot be built. The hut and factory are buildable
 * Stone-era buildings in the Home and Production categories.
 */
using UnityEngine;

public class BuildingLibrary : ArtifactLibrary
{
    public override int Priority => 30;

    public override void Register()
    {
        // The zero wood cost, together with SetCanBeBuilt(false), means the campfire is only
        // placed by other code and never chosen as a player build.
        ArtifactManager.Instance.Register(new BuildingBuilder("campfire")
            .SetName("Campfire")
            .SetDescription("A small fire that serves as the core of a province/nation.")
            .AddResourceToBuild("wood", 0)
            .SetStat("health", 500)
            .SetStat("defense", 20)
            .SetCanBeBuilt(false)
            .Build());

        ArtifactManager.Instance.Register(new BuildingBuilder("hut")
            .SetName("Hut")
            .SetDescription("A small shelter for people to sleep in.")
            .AddResourceToBuild("wood", 30)
            .SetStat("health", 20)
            .SetStat("defense", 0)
            .SetCanBeBuilt(true)
            .SetEra(Era.Stone)
            .SetCategory(BuildingCategory.Home)
            .Build());
        
        // The id stonefactory, not the display name Factory, is what the axe recipe in ItemLibrary
        // names as its required building.
        ArtifactManager.Instance.Register(new BuildingBuilder("stonefactory")
            .SetName("Factory")
            .SetDescription("A building that builds cool things.")
            .AddResourceToBuild("wood", 15)
            .SetStat("health", 20)
            .SetStat("defense", 0)
            .SetCanBeBuilt(true)
            .SetEra(Era.Stone)
            .SetCategory(BuildingCategory.Production)
            .Build());
    }
}
