/*
 * Registers three biome groups as lists of biome ids that planets select by group id. Every id
 * names a biome registered in BiomeLibrary, and sand belongs to both temperate and desert.
 */
using UnityEngine;

public class BiomeGroupLibrary : ArtifactLibrary
{
    public override int Priority => 40;

    public override void Register()
    {
        ArtifactManager.Instance.Register(new BiomeGroupBuilder("temperate")
            .AddBiomeId("ocean")
            .AddBiomeId("sand")
            .AddBiomeId("grass")
            .Build());

        ArtifactManager.Instance.Register(new BiomeGroupBuilder("desert")
            .AddBiomeId("sand")
            .AddBiomeId("rock")
            .Build());

        ArtifactManager.Instance.Register(new BiomeGroupBuilder("peanut")
            .AddBiomeId("peanut")
            .Build());
    }
}
