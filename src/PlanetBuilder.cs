/*
 * Configures a PlanetArtifact from an id through chained setters that write to instance and return
 * the builder.
 */
using UnityEngine;
public class PlanetBuilder : ArtifactBuilder<PlanetBuilder, PlanetArtifact>
{
    public PlanetBuilder(string id) : base(new PlanetArtifact(id)) { }
    public PlanetBuilder SetBiomeGroup(string biomeGroupId)
    {
        // The biome group and system are stored as plain id strings with no lookup here.
        instance.biomeGroupId = biomeGroupId;
        return this;
    }
    public PlanetBuilder SetRarity(int rarity)
    {
        // Rarity is forced into 1..10, so 0 becomes 1 and 15 becomes 10.
        instance.rarity = Mathf.Clamp(rarity, 1, 10);
        return this;
    }
    public PlanetBuilder SetName(string name)
    {
        instance.planetName = name;
        return this;
    }
    public PlanetBuilder SetDescription(string desc)
    {
        instance.description = desc;
        return this;
    }
    public PlanetBuilder SetSystem(string system)
    {
        instance.system = system;
        return this;
    }
}
