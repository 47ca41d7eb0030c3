/*
 * Builds a BiomeGroupArtifact from an id; AddBiomeId appends ids, silently ignoring null or empty
 * ones but keeping duplicates.
 */
using UnityEngine;
public class BiomeGroupBuilder : ArtifactBuilder<BiomeGroupBuilder, BiomeGroupArtifact>
{
    public BiomeGroupBuilder(string id) : base(new BiomeGroupArtifact(id)) { }
    public BiomeGroupBuilder AddBiomeId(string biomeId)
    {
        if (!string.IsNullOrEmpty(biomeId))
            instance.biomeIds.Add(biomeId);
        return this;
    }
}
