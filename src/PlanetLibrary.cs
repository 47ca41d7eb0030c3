/*
 * Registers three planets, each pointing to a biome group id from BiomeGroupLibrary, with a rarity
 * value, a name and a description.
 */
using UnityEngine;

public class PlanetLibrary : ArtifactLibrary
{
    public override int Priority => 40;

    public override void Register()
    {
        // The temperate group draws on the ocean, sand and grass biomes.
        ArtifactManager.Instance.Register(new PlanetBuilder("planet_greenrock")
            .SetBiomeGroup("temperate")
            .SetRarity(3)                        
            .SetName("Greenrock")
            .SetDescription("A lush planet with rocky outcrops.")
            .Build());

        // Barren Dune and Peanut share rarity 7, while Greenrock uses 3.
        ArtifactManager.Instance.Register(new PlanetBuilder("planet_barren")
            .SetBiomeGroup("desert")
            .SetRarity(7)                        
            .SetName("Barren Dune")
            .SetDescription("Dry dunes and scattered stone.")
            .Build());

        ArtifactManager.Instance.Register(new PlanetBuilder("planet_peanut")
            .SetBiomeGroup("peanut")
            .SetRarity(7)                        
            .SetName("Peanut")
            .SetDescription("OOOH OOH OHH")
            .Build());
    }
}
